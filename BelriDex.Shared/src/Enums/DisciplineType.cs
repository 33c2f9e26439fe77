using System.ComponentModel.DataAnnotations;

namespace BelriDex.Shared.Enums;

/// <summary>
/// Sport of a lesson, course or skill. Callers use several names for the same discipline; those
/// names are aliases of one value, and the first declared name of a value carries its label.
/// </summary>
public enum DisciplineType
{
    /// <summary>Alpine skiing.</summary>
    [Display(Name = "Suksi")]
    Ski = 0,
    /// <summary>Alias of <see cref="Ski"/>.</summary>
    Alpine = Ski,

    /// <summary>Snowboarding.</summary>
    [Display(Name = "Lauta")]
    Snowboard = 1,

    /// <summary>Telemark skiing.</summary>
    [Display(Name = "Telemark")]
    Telemark = 2,

    /// <summary>Freestyle skiing.</summary>
    [Display(Name = "Suksi-FS")]
    SkiFS = 3,
    /// <summary>Alias of <see cref="SkiFS"/>.</summary>
    Freestyle = SkiFS,

    /// <summary>Freestyle snowboarding.</summary>
    [Display(Name = "Lauta-FS")]
    SnowboardFS = 4,
    /// <summary>Alias of <see cref="SnowboardFS"/>.</summary>
    SnowboardFreestyle = SnowboardFS,

    /// <summary>Adaptive (applied) teaching; enabled by TenantSettingModel.EnableApplied.</summary>
    [Display(Name = "Soveltava")]
    Adaptative = 5,
    /// <summary>Alias of <see cref="Adaptative"/>.</summary>
    Applied = Adaptative,
    /// <summary>Alias of <see cref="Adaptative"/>.</summary>
    Adaptive = Adaptative,

    /// <summary>Classic cross-country skiing.</summary>
    [Display(Name = "Maastohiihto P")]
    CrossCountry = 6,
    /// <summary>Alias of <see cref="CrossCountry"/>.</summary>
    ClassicXC = CrossCountry,
    /// <summary>Alias of <see cref="CrossCountry"/>.</summary>
    CrossCountryClassic = CrossCountry,

    /// <summary>Skate cross-country skiing.</summary>
    [Display(Name = "Maastohiihto V")]
    CrossCountrySkate = 7,
    /// <summary>Alias of <see cref="CrossCountrySkate"/>.</summary>
    SkateXC = CrossCountrySkate,

    /// <summary>Fatbike riding.</summary>
    [Display(Name = "Fatbike")]
    Fatbike = 8,
    /// <summary>Alias of <see cref="Fatbike"/>.</summary>
    FatBike = Fatbike,

    /// <summary>Bike park riding.</summary>
    [Display(Name = "Bikepark")]
    Bikepark = 9,
    /// <summary>Alias of <see cref="Bikepark"/>.</summary>
    MountainBike = Bikepark,

    /// <summary>Bike park freeride.</summary>
    [Display(Name = "Bikepark Freeride")]
    BikeparkFR = 10,
    /// <summary>Alias of <see cref="BikeparkFR"/> (the third bike discipline of the icon map).</summary>
    RoadBike = BikeparkFR,

    /// <summary>No particular discipline, e.g. for pauses and other work.</summary>
    Other = 11,
    /// <summary>Alias of <see cref="Other"/>.</summary>
    NotSpecified = Other,
    /// <summary>Alias of <see cref="Other"/>.</summary>
    MC = Other,
    /// <summary>Alias of <see cref="Other"/>.</summary>
    AerobicFitness = Other,
}
