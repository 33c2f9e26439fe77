using BelriDex.Client.Services;
using Microsoft.Extensions.DependencyInjection;
using Sotsera.Blazor.Toaster;

namespace BelriDex.Client;

/// <summary>
/// The client's own services, as the program joins them; the API client and the sign-in are added by Program.cs.
/// </summary>
public static class ClientServices
{
    /// <summary>
    /// Registers the client services (scoped, since they cache per instance), AutoMapper with the project's
    /// profiles, localization of the shared resources and the toaster.
    /// </summary>
    public static IServiceCollection AddClientServices(this IServiceCollection services)
    {
        services.AddScoped<IAppDataService, AppDataService>();
        services.AddScoped<IInstructorService, InstructorService>();
        services.AddScoped<ICourseService, CourseService>();
        services.AddScoped<IEventService, EventService>();
        services.AddScoped<IShiftService, ShiftService>();
        services.AddScoped<IClubService, ClubService>();
        services.AddScoped<IInvoiceService, InvoiceService>();
        services.AddScoped<IReportService, ReportService>();
        services.AddScoped<ILinkService, LinkService>();
        services.AddScoped<IClipboardService, ClipboardService>();

        services.AddAutoMapper(cfg => { }, typeof(ClientServices).Assembly);
        services.AddLocalization(options => options.ResourcesPath = "Resources");
        services.AddToaster();
        return services;
    }
}
