// Stand-in for the car controller asset's settings (RCC_Settings): one shared instance holding the
// steering input flags.
public class RCC_Settings {
	public static RCC_Settings instance = new RCC_Settings ();
	public bool useAccelerometerForSteering;
	public bool useSteeringWheelForSteering;
}
