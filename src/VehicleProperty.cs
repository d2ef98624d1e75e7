/// <summary>
/// The garage's truck as its Vehicle<N>.bytes holds it; a colour is locked while its flag is true.
/// </summary>
public class VehicleProperty
{
	public bool _unlocked;
	public int _price;
	public bool _inGameMoney;
	public int _selectedColor;

	public int _speed;
	public int _power;
	public int _brake;
	public int _gear;
	public int _speedUpgrade;
	public int _powerUpgrade;
	public int _brakeUpgrade;
	public int _maxSpeed;
	public int _maxPower;
	public int _maxBrake;
	public int _upgradeConstant;

	public bool[] _colors;
}
