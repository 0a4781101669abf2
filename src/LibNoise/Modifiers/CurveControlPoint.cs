/*
 * Plain value pair that maps an input double to an output double.
 */
namespace LibNoise.Modifiers
{
	public struct CurveControlPoint
	{
	    #region Public Fields

		public double Input;

		public double Output;

		#endregion
	}
}
