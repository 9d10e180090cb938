/*
 * Immutable entry in the unit list: either a unit name or, when IsHeader is set, a group heading
 * such as "Pressure" placed before its units.
 */
using System;

namespace Peldenor.UsbhInlineCalibrationWizard.ViewModels
{
    public class ScaleUnitViewModel
    {
        public ScaleUnitViewModel(String displayName, Boolean isHeader = false )
        {
            this.displayName = displayName;
            this.isHeader = isHeader;
        }

        public String DisplayName { get { return displayName; } }

        public Boolean IsHeader { get { return isHeader;  } }

        private readonly String displayName;
        private readonly Boolean isHeader;
    }
}
