using Blazorise;
using BelriDex.Client.Services;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Setting;

/// <summary>
/// Settings of the public course registration page: its header image, info text (markdown) and
/// CSS, all kept in the tenant setting.
/// </summary>
public partial class PublicRegistration
{
    [Inject] private IAppDataService AppDataService { get; set; } = null!;

    private bool _loading;
    private TenantSettingModel _form = new();

    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        _form = await AppDataService.GetTenantSettingAsync(true) ?? new TenantSettingModel();
        _loading = false;
    }

    /// <summary>
    /// Saves the whole tenant setting, so the fields this page does not show keep their stored values.
    /// </summary>
    private async Task SaveAsync()
    {
        _loading = true;
        var saved = await AppDataService.UpdateTenantSettingAsync(_form);
        if (saved != null)
        {
            _form = saved;
        }
        _loading = false;
    }

    /// <summary>
    /// Uploads the first selected file as the header image. Only the returned image address is
    /// taken, so unsaved text edits on the page stay.
    /// </summary>
    private async Task ImageChangedAsync(FileChangedEventArgs e)
    {
        var file = e.Files.FirstOrDefault();
        if (file == null)
            return;

        _loading = true;
        using (var stream = new MemoryStream())
        {
            await using (var fileStream = file.OpenReadStream(long.MaxValue))
                await fileStream.CopyToAsync(stream);
            stream.Seek(0, SeekOrigin.Begin);
            var saved = await AppDataService.UpdatePublicImageAsync(file.Name, stream);
            if (saved != null)
            {
                _form.PublicHeaderImageUrl = saved.PublicHeaderImageUrl;
            }
        }
        _loading = false;
    }
}
