// Stand-in for the enums of the maker's ZalnoVex.Xva.Data namespace that the library switches on.
namespace ZalnoVex.Xva.Data
{
    /// <summary>The four viewports of a ventricle analysis: frontal and lateral, end-diastolic and end-systolic.</summary>
    public enum ProjectionType
    {
        Unknown,
        FrontalEd,
        FrontalEs,
        LateralEd,
        LateralEs
    }

    /// <summary>The plane an image set was acquired in.</summary>
    public enum ImageSetOrientation
    {
        Unknown,
        Frontal,
        Lateral,
        Both
    }

    /// <summary>How the ventricle contour of a projection is found.</summary>
    public enum VentricleDetectionType
    {
        Auto,
        Spline,
        Manual,
        LVA,
        CVI,
        Area
    }

    /// <summary>The result pages and views of the analysis.</summary>
    public enum VentricleResultPage
    {
        None,
        ImageInfo,
        Centerline,
        Regional,
        RadialMotion,
        Slager,
        RegionalView,
        RadialView,
        Summary
    }
}
