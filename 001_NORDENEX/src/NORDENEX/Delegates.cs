/*
 * Declares callback signatures for parameterless notices, bool, colour, float and integer changes,
 * and object notifications.
 */
using System.Drawing;

namespace NORDENEX
{
	namespace Delegates
	{
		public delegate void Basic();

		public delegate void BooleanChange(bool newBool);
		public delegate void ColorChangeEvent(Color oldClr, Color newClr);
		public delegate void ParameterAdjustment(float paramValue);
	}

	public delegate void NORDENEXIntegerChange(int newInt);
	public delegate void NORDENEXNotifyEvent(object param);
}
