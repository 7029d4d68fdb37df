using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WPFTools.Classes
{
    public static class Extensions
    {
        /// <summary>
        /// Every element of type T in the logical tree below Parent. Templates are not searched,
        /// so a ComboBox's own TextBox is not among them.
        /// </summary>
        public static IEnumerable<T> GetChildren<T>(this DependencyObject Parent) where T : DependencyObject
        {
            foreach (DependencyObject Child in LogicalTreeHelper.GetChildren(Parent).OfType<DependencyObject>())
            {
                if (Child is T Found) yield return Found;
                foreach (T Below in Child.GetChildren<T>()) yield return Below;
            }
        }

        /// <summary>
        /// The box's text, or Fallback when it is empty.
        /// </summary>
        public static string GetTextBoxText(this TextBox Box, string Fallback)
        {
            return string.IsNullOrEmpty(Box.Text) ? Fallback : Box.Text;
        }
    }
}
