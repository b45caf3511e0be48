// Stand-in for the maker's ZalnoVex.Xva.Data namespace: only the members this library calls.
using System;

namespace ZalnoVex.Xva.Data
{
    public enum AnalysisCorrectionType
    {
    }

    public interface IXvaSession
    {
    }

    public class ImageSetData
    {
    }

    public enum IndexMethod
    {
    }

    public class UserRegressionFormula
    {
    }

    public class VentricleAnalysisResult
    {
    }

    public enum VentricleArterialStatType
    {
    }

    public class VentricleOrientationResult
    {
    }

    public class VentricleSettings
    {
    }

    public class XvaStateInfo
    {
    }
}
