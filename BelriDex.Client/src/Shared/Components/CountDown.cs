/*
 * Shows a countdown as text, using a one-second System.Timers.Timer created in OnInitialized.
 * Start sets the remaining seconds and starts the timer only for a positive count. Each tick
 * decrements the count, re-renders through InvokeAsync and, at zero or below, stops the timer and
 * raises TimerOut. Start and Stop use _timer, so they need OnInitialized to have run first, for
 * example by calling them through a captured component reference.
 */
using Blazorise;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Shared.Components;

public class CountDown : ComponentBase, IDisposable 
    {
        private System.Timers.Timer _timer;
        private int _secondsToRun;
        /// <summary>
        /// With the default format, 75 seconds shows as 01:15. Hours are not shown, so 3661 seconds
        /// shows as 01:01.
        /// </summary>
        protected string Time => TimeSpan.FromSeconds(_secondsToRun).ToString(TimeFormat);
        [Parameter]
        public EventCallback TimerOut { get; set; }
        [Parameter]
        public string TimeFormat { get; set; } = @"mm\:ss";

        /// <summary>
        /// A count of zero or less is stored but starts nothing and raises no TimerOut, and no
        /// re-render is requested for it here.
        /// </summary>
        public void Start(int secondsToRun)
        {
            _secondsToRun = secondsToRun;
            if (_secondsToRun > 0)
            {
                StateHasChanged();
                _timer.Start();
            }
            
        }

        public void  Stop()
        {
            _timer.Stop();
        }

        protected override void OnInitialized()
        {
            _timer = new System.Timers.Timer(1000);
            _timer.Elapsed += OnTimedEvent;
            _timer.AutoReset = true;
        }

        /// <summary>
        /// Ticks arrive on a thread-pool thread, which is why the re-render is marshalled through
        /// InvokeAsync. The handler is async void because it is an event handler.
        /// </summary>
        private async void OnTimedEvent(object sender, System.Timers.ElapsedEventArgs e)
        {
            _secondsToRun--;

            await InvokeAsync(() => { StateHasChanged(); });

            if (_secondsToRun <= 0)
            {
                _timer.Stop();
                await TimerOut.InvokeAsync();
            }
            
        }

        /// <summary>
        /// Disposing the timer stops further ticks after the component is removed.
        /// </summary>
        public void Dispose()
        {
            _timer.Dispose();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Div>(0);
            builder.AddAttribute(1, "Class", "clock");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(divBuilder =>
            {
                divBuilder.OpenComponent<Span>(3);
                divBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(spanBuilder => spanBuilder.AddContent(5, Time)));
                divBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
