/*
 * Carries both wheels' data and the machine name. The dialog name is built from the machine name,
 * so "Disco" opens "DiscoWheelGameDialog" at Normal priority. Note that the constructor takes the
 * outer wheel before the inner one.
 */
using Assets.Scripts.Common.Dialogs;
using Assets.Scripts.JsonDataObjects;

namespace Assets
{
	public class DiscoWheelOpenPayload : BaseOpenDialogPayload
    {
        public WheelData InnerWheelData;
        public WheelData OuterWheelData;
        public string MachineName;

        public DiscoWheelOpenPayload(string machineName, WheelData outerWheelData, WheelData innerWheelData) : base(string.Format("{0}WheelGameDialog", machineName), DialogPriority.Normal)
        {
	        InnerWheelData = innerWheelData;
	        OuterWheelData = outerWheelData;
	        MachineName = machineName;
        }
    }
}
