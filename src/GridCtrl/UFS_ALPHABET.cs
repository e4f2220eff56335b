using System;

namespace GridCtrl {
	public class UFS_ALPHABET {
		/// <summary>
		/// A character's UFS code is its index in this string, from 0 to 36, so reordering it
		/// changes every stored code.
		/// </summary>
		static string validChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-";


		public static byte ConvertFromAsciiChar(char asciiChar) {
			int index = validChars.IndexOf(asciiChar);
			// Characters outside the set are stored as the code of '-'.
			if (index < 0)
				index = validChars.IndexOf('-');
			return (byte)index;
		}

		public static char ConvertToAsciiChar(int charIdx) {
			if (charIdx >= validChars.Length)
				return '-';
			return validChars[charIdx];
		}

		public static int Length {
			get {
				return validChars.Length;
			}
		}

		public static bool IsValidAsciiChar(char c) {
			return (validChars.IndexOf(c) >= 0);
		}

		public static bool IsValidUfsChar(int c) {
			return (c >= 0) && (c < validChars.Length);
		}

		public static bool IsValidName(string name) {
			if (name == null || name.Length != 4)
				return false;

			foreach (char c in name)
				if (!IsValidAsciiChar(c))
					return false;

			return true;
		}

		public static byte[] ConvertAsciiNameToBytes(string s) {
			byte[] res = new byte[4];
			// The byte order is reversed, so "AB12" becomes {2, 1, 11, 10}. The string needs at
			// least four characters; one outside the set is stored as the code of '-'.
			for (int i = 0; i < 4; i++)
				res[i] = ConvertFromAsciiChar(s[3 - i]);
			return res;
		}
	}
}
