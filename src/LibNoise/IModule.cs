/*
 * Noise source contract returning a double for a 3D point, plus a three-level quality setting.
 */
namespace LibNoise
{
	public interface IModule
	{
		double GetValue(double x, double y, double z);
	}
	
	public enum NoiseQuality
	{
		Low,
		Standard,
		High
	}
}
