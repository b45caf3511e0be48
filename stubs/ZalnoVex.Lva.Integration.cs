// Stand-in for the maker's ZalnoVex.Lva.Integration namespace (left ventricle analysis: session, contour data, regression formulas): only the members this library calls.
using System.Collections.Generic;
using System.Drawing;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.CAASNET;
using ZalnoVex.CAASNET.Meas;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Lva.Integration
{
    /// <summary>
    /// The session of a left ventricle analysis. Its contours carry the regional, radial and
    /// Slager wall-motion overlays besides the centerline one.
    /// </summary>
    public class LvaSession : VentricleSessionBase<LvaContourData>
    {
        public LvaSession(string examinationName, string moduleName, CalStateInfo frontalCalStateInfo, CalStateInfo lateralCalStateInfo)
            : base("LVA", examinationName, moduleName, frontalCalStateInfo, lateralCalStateInfo)
        {
        }
    }

    /// <summary>The contours of a left ventricle analysis with its wall-motion overlays.</summary>
    public class LvaContourData : VentricleContourData
    {
        public RegionalWallMotionData RegionalWallMotionData { get; set; } = new RegionalWallMotionData();

        public RadialWallMotionData RadialWallMotionData { get; set; } = new RadialWallMotionData();

        public SlagerWallMotionData SlagerWallMotionData { get; set; } = new SlagerWallMotionData();
    }

    /// <summary>Regional wall motion: the chords at their angles, their labels and the heart centres.</summary>
    public class RegionalWallMotionData
    {
        public List<LineF> RegionalAngels { get; set; } = new List<LineF>();

        public List<VentricleWallMotionIndicator> RegionalChordsIndicators { get; set; } = new List<VentricleWallMotionIndicator>();

        public PointF EdContourHeartCenter { get; set; }

        public PointF EsContourHeartCenter { get; set; }
    }

    /// <summary>Radial wall motion: the chords from the motion centres and their labels.</summary>
    public class RadialWallMotionData
    {
        public List<LineF> RadialChords { get; set; } = new List<LineF>();

        public List<VentricleWallMotionIndicator> RadialChordsIndicators { get; set; } = new List<VentricleWallMotionIndicator>();

        public PointF EdContourMotionCenter { get; set; }

        public PointF EsContourMotionCenter { get; set; }
    }

    /// <summary>Slager wall motion: the chords, their labels and the ED contraction centres.</summary>
    public class SlagerWallMotionData
    {
        public List<LineF> SlagerChords { get; set; } = new List<LineF>();

        public List<VentricleWallMotionIndicator> SlagerChordsIndicators { get; set; } = new List<VentricleWallMotionIndicator>();

        public List<PointF> SlagerEdContractionCenters { get; set; } = new List<PointF>();
    }

    /// <summary>Published volume regression formulas of the left ventricle for the BiAreaLength method.</summary>
    public enum LvaBiAreaLengthRegressionFormula
    {
        DuBois1919_MaleAndFemale,
        DuBois1933_MaleAndFemale,
        SianosOutlet_WoodPhantom,
        SianosNormalLV_WoodPhantom
    }

    /// <summary>Published volume regression formulas of the left ventricle for the BiSimpson method.</summary>
    public enum LvaBiSimpsonRegressionFormula
    {
        CramerIn2030_Men,
        CramerIn2030_Women,
        KasserusIn0050_Men
    }

    /// <summary>Published volume regression formulas of the left ventricle for the MonoAreaLength method.</summary>
    public enum LvaMonoAreaLengthRegressionFormula
    {
        DuBois1919_Men,
        DuBois1919_Women,
        DuBoisWoodPhantomInHengsElHalabi2005_MaleAndFemale,
        HeneinInHengsElHalabi2005_MaleAndFemale,
        HeneinWoodPhantomInHengsElHalabi2005_MaleAndFemale,
        BestKaiserInBestKaiser1993_MaleAndFemale,
        StausWoodPhantom_MaleAndFemale
    }

    /// <summary>Published volume regression formulas of the left ventricle for the MonoSimpson method.</summary>
    public enum LvaMonoSimpsonRegressionFormula
    {
        AlastronInAlastron1985_MaleAndFemale
    }

    /// <summary>Published mass regression formulas of the left ventricle for the Mass method.</summary>
    public enum LvaMassRegressionFormula
    {
        PenneCorriganMcConnell1993_MaleAndFemale,
        ReimholdInWoodPhantomInHengsElHalabi2005_MaleAndFemale,
        ReimholdNormalLV_WoodPhantom
    }
}
