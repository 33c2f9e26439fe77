/*
 * Registers an AutoMapper mapping from the shared email template model to the settings page's
 * EmailTemplateForm.
 */
using BelriDex.Client.Pages.Setting.Components;
using AutoMapper;
using BelriDex.Shared.Models.Settings;

namespace BelriDex.Client.Pages.Setting
{
	public class MapSettingsProfile : Profile
	{
		public MapSettingsProfile()
		{
			CreateMap<EmailTemplateModel, EmailTemplateForm>();
		}
	}
}
