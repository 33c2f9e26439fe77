/*
 * AutoMapper profile that maps AddLinkForm onto DocumentLinkModel by matching member names.
 */
using AutoMapper;

namespace BelriDex.Client.Pages.Links;

public class MapLinksProfile : Profile
    {
        public MapLinksProfile()
        {
            CreateMap<AddLinkForm, BelriDex.Shared.Models.Link.DocumentLinkModel>();
        }
    }
