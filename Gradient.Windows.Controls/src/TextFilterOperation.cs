/*
 * Holds the operator strings for text filters, one static read-only string each; here Contains is
 * a single "=" while Equal is "==", unlike the number operators.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Gradient.Windows.Controls
{
    public class TextFilterOperation
    {
        #region StaticProperties
        public static readonly String Contains = "=";
        public static readonly String Equal = "==";
        public static readonly String Distinct = "!=";
        public static readonly String EndsWith = "*=";
        public static readonly String StartsWith = "=*";
        public static readonly String Regex = "{}";
        #endregion
    }
}
