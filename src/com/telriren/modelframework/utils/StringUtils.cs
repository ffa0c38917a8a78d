namespace com.telriren.modelframework.utils
{
	using System;

	/// <summary>
	/// String helpers used by the code generator to build names and trim list separators.
	/// </summary>
	public class StringUtils
	{
		private StringUtils()
		{
		}

		#region Methods

		// "fieldName" becomes "FieldName"
		public static String UpperFirstChar(String inString)
		{
			if(inString == null || inString.Length == 0)
				return inString;

			return inString.Substring(0, 1).ToUpper() + inString.Substring(1);
		}

		// "FieldName" becomes "fieldName"
		public static String LowerFirstChar(String inString)
		{
			if(inString == null || inString.Length == 0)
				return inString;

			return inString.Substring(0, 1).ToLower() + inString.Substring(1);
		}

		// drop one trailing separator, e.g. "a, b, " with ", " gives "a, b"
		public static String TrimStringFromEnd(String inString, String inEnd)
		{
			if(inString.EndsWith(inEnd))
				return inString.Substring(0, inString.Length - inEnd.Length);

			return inString;
		}

		#endregion
	}
}
