/*
 * Prints what the workflow control offers and how its enablement flags change as a left ventricle
 * analysis module would drive it. Main builds the settings and the workflow view model, links its
 * contour query back to itself and listens for changes of the detection-type flag. It prints the
 * offered types and two regression formula texts, then uses PrintState to snapshot the flags
 * before any contour, after the frontal end-diastolic contour arrives and after switching to the
 * lateral plane.
 */
using System;
using System.Globalization;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.Settings;
using ZalnoVex.Lva.Integration;
using ZalnoVex.Xva.Data;
using ZalnoVex.Xva.UI;

namespace ZalnoVex.Xva.UI.Example
{
    /// <summary>
    /// Uses the library as a left ventricle analysis module would, on the parts that run without
    /// WPF: the analysis settings, the workflow control and the regression formula texts.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // Fixes the culture so that formatted values in the output do not depend on the
            // machine's settings.
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");

            var settings = new VentricleSettings(new RotationRange(-45, 45), new RotationRange(45, 135));
            var workFlow = new WorkFlowControlBaseViewModel(settings, new ServiceSettings(), true, new CalStateInfo(), new CalStateInfo());
            // The delegate reads the workflow's own IsContourAvailable, so anything the workflow
            // queries through it agrees with the flag that PrintState prints.
            workFlow.GetContourAvailable = () => workFlow.IsContourAvailable;
            workFlow.PropertyChanged += (sender, e) =>
            {
                // The property name is compared as a plain string, so renaming the property would
                // silently stop this output.
                if (e.PropertyName == "AreVentricleDetectionTypesEnabled")
                {
                    Console.WriteLine("  (workflow: detection types enabled = {0})", workFlow.AreVentricleDetectionTypesEnabled);
                }
            };

            Console.WriteLine("Offered detection types: {0}", string.Join(", ", workFlow.VentricleDetectionTypes));
            Console.WriteLine("Offered correction types: {0}", string.Join(", ", workFlow.AnalysisCorrectionTypes));

            var formula = LvaMonoAreaLengthRegressionFormula.DuBois1919_Men;
            Console.WriteLine("Regression formula {0}: {1}", formula, LvaRegressionFormulaValue.ToString(formula));
            Console.WriteLine("Mass formula {0}: {1}", LvaMassRegressionFormula.ReimholdNormalLV_WoodPhantom,
                              LvaRegressionFormulaValue.ToString(LvaMassRegressionFormula.ReimholdNormalLV_WoodPhantom));

            PrintState("Before any contour", workFlow);
            Console.WriteLine("Frontal ED contour becomes available:");
            // The order matters: the lateral switch below is printed against a state in which only
            // the frontal end-diastolic contour is available.
            workFlow.SetContourAvailability(ProjectionType.FrontalEd, true);
            PrintState("After frontal ED contour", workFlow);
            Console.WriteLine("User switches to the lateral plane:");
            workFlow.IsFrontalSelected = false;
            PrintState("Lateral plane selected", workFlow);
        }

        /// <summary>
        /// Reads all four flags at once, so each printed line is one snapshot of the workflow
        /// state.
        /// </summary>
        private static void PrintState(string title, WorkFlowControlBaseViewModel workFlow)
        {
            Console.WriteLine("{0}: frontal selected = {1}, contour available = {2}, detection types enabled = {3}, correction types enabled = {4}",
                              title, workFlow.IsFrontalSelected, workFlow.IsContourAvailable,
                              workFlow.AreVentricleDetectionTypesEnabled, workFlow.AreAnalysisCorrectionTypesEnabled);
        }
    }
}
