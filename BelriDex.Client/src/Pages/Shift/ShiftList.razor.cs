/*
 * Shows a day-by-day list of shifts covering `_dayCount` days starting at `_startDate`. On load it
 * reads the user's roles, the instructor dictionary and the tenant settings, then fetches shifts.
 * Changing the date or day count, or saving in the modal, reruns `RefreshShiftsAsync`, which
 * rebuilds the per-day buckets. Adding and editing both go through one shared `ShiftModal`, gated
 * by the role and tenant-setting checks at the end.
 */
using BelriDex.Client.Extensions;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components.Modals;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.Shift;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace BelriDex.Client.Pages.Shift
{
    [Authorize]
    public partial class ShiftList : ComponentBase
    {
        [CascadingParameter] private Task<AuthenticationState> AuthenticationStateTask { get; set; } = null!;

        [Inject] private IInstructorService InstructorService { get; set; } = null!;
        [Inject] private IShiftService ShiftService { get; set; } = null!;
        [Inject] private IAppDataService AppDataService { get; set; } = null!;

        private bool _isInstructorOrAdmin;
        private bool _isAdmin;
        private ClaimsPrincipal _user = null!;
        private Dictionary<DateTime, List<ShiftModel>> _days = new();
        private DateTime _startDate { get; set; } = DateTime.Today;
        /// <summary>
        /// Exclusive end of the window: with a day count of 1, the end is the next midnight, so
        /// only one day is fetched and bucketed.
        /// </summary>
        private DateTime _endDate => _startDate.AddDays(_dayCount);
        private IDictionary<int, InstructorModel> _instructors = new Dictionary<int, InstructorModel>();
        private TenantSettingModel _tenantSetting = new();
        private int _dayCount = 1; // Show only one day by default
        private ShiftModal? _editShiftModal;

        protected override async Task OnInitializedAsync()
        {
            _user = (await AuthenticationStateTask).User;
            _isInstructorOrAdmin = _user.IsInRole("Administrator") || _user.IsInRole("Instructor");
            _isAdmin = _user.IsInRole("Administrator");

            // Tenant settings must be loaded before the first render that calls `CanEditShift` or
            // `CanAddShift`; until then the defaulted `TenantSettingModel` is used.
            _instructors = await InstructorService.GetInstructorDict();
            _tenantSetting = await AppDataService.GetTenantSettingAsync(false);
            await RefreshShiftsAsync();
        }

        private async Task RefreshShiftsAsync()
        {
            var response = await ShiftService.GetShiftsAsync(_startDate, _endDate);

            // Bucket keys are built from the start's ticks with `Unspecified` kind.
            var current = new DateTime(_startDate.Ticks, DateTimeKind.Unspecified);

            _days = new Dictionary<DateTime, List<ShiftModel>>();
            // With 3 days, keys are start, start+1 and start+2. Each key gets the shifts whose
            // `Start.Date` matches, so days with no shifts still appear with an empty list.
            while (current < _endDate)
            {
                _days.Add(current, response.Where(s => s.Start.Date == current.Date).ToList());
                current = current.AddDays(1);
            }
            StateHasChanged();
        }

        private async Task EditShiftAsync(ShiftModel shift)
        {
            // Relies on the modal reference being set before any edit is triggered.
            await _editShiftModal!.OpenAsync(shift);
        }

        private async Task OnShiftSavedAsync()
        {
            await RefreshShiftsAsync();
        }

        private async Task OnDayCountChanged(object value)
        {
            // Input that does not parse as an integer is ignored, keeping the previous count and
            // data.
            if (int.TryParse(value.ToString(), out int dayCount))
            {
                _dayCount = dayCount;
                await RefreshShiftsAsync();
            }
        }

        private async Task DateChanged(DateTime value)
        {
            _startDate = value;
            await RefreshShiftsAsync();
            StateHasChanged();
        }

        private async Task AddShiftAsync(DateTime date)
        {
            // Proposes 10:00–16:00 on the chosen day, assuming `date` is at midnight, owned by the
            // current user's instructor id.
            var newShift = new ShiftModel
            {
                Start = date.AddHours(10),
                End = date.AddHours(16),
                InstructorId = _user.GetInstructorId()
            };
            await _editShiftModal!.OpenAsync(newShift);
        }

        private bool CanEditShift(ShiftModel shiftModel)
        {
            // Non-admins may edit only their own shifts, and only when the tenant allows
            // instructor editing.
            return _isAdmin || (shiftModel.InstructorId == _user.GetInstructorId() && _tenantSetting.InstructorsCanEditShifts);
        }

        private bool CanAddShift()
        {
            // For non-admins, only the tenant setting is checked here; the instructor role is not.
            return _isAdmin || _tenantSetting.InstructorsCanEditShifts;
        }
    }
}
