/*
 * Immutable holder of four values set once by the constructor: an int Times, a float CycleTime,
 * and floats VectorX and VectorY.
 */
namespace Wizard.ScenarioData
{
	public class SwingBgData
	{
		#region Properties

		public int Times { get; private set; }
		public float CycleTime { get; private set; }
		public float VectorX { get; private set; }
		public float VectorY { get; private set; }

		#endregion

		#region Public Methods

		public SwingBgData(int times, float cycleTime, float vectorX, float vectorY)
		{
			Times = times;
			CycleTime = cycleTime;
			VectorX = vectorX;
			VectorY = vectorY;
		}

		#endregion
	}
}
