// Stand-in for the maker's ZalnoVex.Rva.Integration namespace (right ventricle analysis: session, regression formulas): only the members this library calls.
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.CAASNET;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Rva.Integration
{
    /// <summary>The session of a right ventricle analysis.</summary>
    public class RvaSession : VentricleSessionBase<VentricleContourData>
    {
        public RvaSession(string examinationName, string moduleName, CalStateInfo frontalCalStateInfo, CalStateInfo lateralCalStateInfo)
            : base("RVA", examinationName, moduleName, frontalCalStateInfo, lateralCalStateInfo)
        {
        }
    }

    /// <summary>Published volume regression formulas of the right ventricle for the BiAreaLength method.</summary>
    public enum RvaBiAreaLengthRegressionFormula
    {
        DuBois1919,
        DuBois1919_VHallerEvaluation,
        DuBois1933_VHallerEvaluation,
        BrenkertJohmIn0527_Women,
        BrucknerIn0881_Men,
        BrucknerIn0881_Women,
        KasserusIn0050_Women,
        WoodboneIn0828_Men
    }

    /// <summary>Published volume regression formulas of the right ventricle for the BiBoak method.</summary>
    public enum RvaBiBoakRegressionFormula
    {
        CramerIn2030
    }

    /// <summary>Published volume regression formulas of the right ventricle for the BiMultiSlice method.</summary>
    public enum RvaBiMultiSliceRegressionFormula
    {
        BrenkertJohmIn0527,
        KasserusIn0050
    }

    /// <summary>Published volume regression formulas of the right ventricle for the BiParallelepiped method.</summary>
    public enum RvaBiParallelepipedRegressionFormula
    {
        DuBois1933_VHallerEvaluation
    }

    /// <summary>Published volume regression formulas of the right ventricle for the BiPyramid method.</summary>
    public enum RvaBiPyramidRegressionFormula
    {
        DuBois1919_VHallerEvaluation,
        LifsonIn1975
    }

    /// <summary>Published volume regression formulas of the right ventricle for the BiSimpson method.</summary>
    public enum RvaBiSimpsonRegressionFormula
    {
        DuBois1933_VHallerEvaluation
    }

    /// <summary>Published volume regression formulas of the right ventricle for the Mono2Chamber method.</summary>
    public enum RvaMono2ChamberRegressionFormula
    {
        HengsInGeneInSchmall1986
    }

    /// <summary>Published volume regression formulas of the right ventricle for the MonoPyramid method.</summary>
    public enum RvaMonoPyramidRegressionFormula
    {
        DuBois1919_VHallerEvaluation
    }

    /// <summary>Published volume regression formulas of the right ventricle for the OnnaschLangeBiAreaLength method.</summary>
    public enum RvaOnnaschLangeBiAreaLengthRegressionFormula
    {
        AlastPuleoInAlastPuleoIn1979_Men,
        AlastPuleoInAlastPuleoIn1979_Women,
        BestHolleyInBestHolleyIn1988,
        ChenInOJeary1998,
        ChenInOJeary1998_PA_Male,
        ChenInOJeary1998_PA_Female,
        ChenInOJeary1998_AP,
        ChenInOJeary1998_AP_Male,
        ChenInOJeary1998_AP_Female,
        ChenInOJeary1998_PA_BSA_62,
        ChenInOJeary1998_PA_BSA_84,
        ChenInOJeary1998_PA_BSA_106,
        ChenInOJeary1998_AP_BSA_62,
        ChenInOJeary1998_AP_BSA_84,
        ChenInOJeary1998_PA_60_Male,
        ChenInOJeary1998_PA_80_Male,
        ChenInOJeary1998_PA_60_Female,
        ChenInOJeary1998_PA_80_Female,
        ChenInOJeary1998_PA_100_Male,
        ChenInOJeary1998_PA_100_Female,
        ChenInOJeary1998_PA_120_Male
    }

    /// <summary>Published volume regression formulas of the right ventricle for the OnnaschLangeBiMultiSlice method.</summary>
    public enum RvaOnnaschLangeBiMultiSliceRegressionFormula
    {
        AlastPuleoInAlastPuleoIn1979_Men,
        AlastPuleoInAlastPuleoIn1979_Women,
        BestHolleyInBestHolieyIn1988,
        ChenInOJeary1998,
        ChenInOJeary1998_PA_Male,
        ChenInOJeary1998_PA_Female,
        ChenInOJeary1998_AP,
        ChenInOJeary1998_AP_Male,
        ChenInOJeary1998_AP_Female,
        ChenInOJeary1998_PA_BSA_62,
        ChenInOJeary1998_PA_BSA_84,
        ChenInOJeary1998_PA_BSA_106,
        ChenInOJeary1998_AP_BSA_62,
        ChenInOJeary1998_AP_BSA_84,
        ChenInOJeary1998_PA_60_Male,
        ChenInOJeary1998_PA_80_Male,
        ChenInOJeary1998_PA_60_Female,
        ChenInOJeary1998_PA_80_Female,
        ChenInOJeary1998_PA_100_Male,
        ChenInOJeary1998_PA_100_Female,
        ChenInOJeary1998_PA_120_Male
    }
}
