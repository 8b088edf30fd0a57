namespace Monkey
{
	/// <summary>An action the monkey tester may mash.</summary>
	public delegate void MashEvent();
}
