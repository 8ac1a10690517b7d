using System.Text.RegularExpressions;

public static class RegexUtilities {
	
	/// <summary>
	/// One "@" with a name before it and a dotted domain after it, and no spaces.
	/// </summary>
	public static bool IsValidEmail(string strIn) {
		return !string.IsNullOrEmpty(strIn) && Regex.IsMatch(strIn, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
	}
}
