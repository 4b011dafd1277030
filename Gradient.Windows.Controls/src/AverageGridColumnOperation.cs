/*
 * Computes the arithmetic mean of a column's values, rounded to one decimal, and exports itself
 * through MEF as a column operation ordered after priority 1.
 */
using System;
using System.ComponentModel.Composition;

namespace Gradient.Windows.Controls
{
    [Export(typeof(IGridColumnOperation))]
    public class AverageGridColumnOperation : IGridColumnOperation
    {

        #region IGridColumnOperation Members

        public string Caption
        {
            get { return "Durchschnitt"; }
        }

        public string Symbol
        {
            get { return "Ø"; }
        }

        public int Priority
        {
            get { return 2; }
        }

        public object Execute(double[] columnValues)
        {
            double sum = 0.0;

            foreach (double val in columnValues) sum +=val;

            // For {1, 2, 4} the sum 7 divided by 3 gives 2.333…, returned as 2.3; an empty array
            // divides 0 by 0 and yields NaN rather than throwing.
            return Math.Round(sum / columnValues.Length, 1);
        }

        #endregion
    }
}
