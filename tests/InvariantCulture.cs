// Runs a test under the invariant culture and gives the machine's culture back after it: the game
// formats numbers and times with the current culture (a race time of "0.12,50" on other
// machines), so an assert on such text must not depend on the machine.
using System.Globalization;
using System.Reflection;
using Xunit.Sdk;

public class InvariantCultureAttribute : BeforeAfterTestAttribute
{
	CultureInfo culture;

	public override void Before(MethodInfo methodUnderTest)
	{
		culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
	}

	public override void After(MethodInfo methodUnderTest)
	{
		CultureInfo.CurrentCulture = culture;
	}
}
