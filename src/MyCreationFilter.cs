/*
 * Removes the quick-customize button from the ribbon caption area each time that area's child
 * elements are built, leaving the other elements and default creation untouched.
 */
using System.Windows.Forms;
using System.Resources;
using Obbera.Base;
using Obbera.Base.Mapi;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using Obbera.UI.Errors;

namespace Obbera.EasySoft
{
    /// <summary>
    /// Creation filter used to remove "Customize" button from the caption area
    /// </summary>
    internal class MyCreationFilter : IUIElementCreationFilter
    {
        void IUIElementCreationFilter.AfterCreateChildElements( UIElement parent )
        {
            if ( parent is RibbonCaptionAreaUIElement )
            {
                foreach ( UIElement childElement in parent.ChildElements )
                {
                    if ( childElement is QatQuickCustomizeToolUIElement )
                    {
                        parent.ChildElements.Remove( childElement );
                        // Stops right after the removal, so enumeration does not continue over the
                        // changed collection; only the first match is removed.
                        break;
                    }
                }
            }
        }

        bool IUIElementCreationFilter.BeforeCreateChildElements( UIElement parent )
        {
            // False lets default child creation run; the removal happens afterwards.
            return false;
        }
    }
}
