/*
 * Adds up all values of a column and exports itself through MEF as a column operation; its
 * priority of 1 places it before the average operation when operations are sorted.
 */
using System.ComponentModel.Composition;

namespace Gradient.Windows.Controls
{
    [Export(typeof(IGridColumnOperation))]
    public class SumGridColumnOperation : IGridColumnOperation
    {

        #region IGridColumnOperation Members

        public string Caption
        {
            get { return "Summe"; }
        }

        public string Symbol
        {
            get { return "Σ"; }
        }

        public int Priority
        {
            get { return 1; }
        }

        public object Execute(double[] columnValues)
        {
            double sum = 0.0;

            foreach (double val in columnValues) sum += val;

            // An empty array returns 0.0, and the raw sum is returned without rounding.
            return sum;
        }

        #endregion
    }
}
