/*
 * Holds a 256-entry byte table, f_winpc, which the static constructor fills once and GetValue
 * reads, using a character code as the index. InitializeWinpc first writes each code from 128 to
 * 255 into its own entry and then assigns a fixed value to each of those entries in turn, many of
 * them 0. Entries below 128 are not written.
 */
using System;
using System.Drawing.Printing;
using Microsoft.VisualBasic;
using System.Windows.Forms;

namespace ExpoExcel
{
	internal abstract class AbalCharTable
	{
		/// <summary>
		/// Public and writable, so callers can change entries after initialization; GetValue
		/// returns whatever is stored.
		/// </summary>
		public static byte[] f_winpc = new byte[256];

		/// <summary>
		/// Runs before the class is first used, so GetValue always reads a filled table.
		/// </summary>
		static AbalCharTable()
		{
			InitializeWinpc();
		}

		/// <summary>
		/// Carattere Windows corrispondente al carattere DOS indicato
		/// </summary>
		public static byte GetValue(int index)
		{
			// There is no range check: an index outside 0 to 255 throws IndexOutOfRangeException.
			return f_winpc[index];
		}

		/// <summary>
		/// Can be called again; it writes the same values, which undoes any changes made to
		/// f_winpc.
		/// </summary>
		public static void InitializeWinpc()
		{
			int d;
			d = 128;
			// The do-while runs 128 times, with d from 128 to 255, so Convert.ToByte never
			// overflows.
			do
			{
				f_winpc[d] = Convert.ToByte(d);
				d++;
			}
			while (d <= 255);
			// One assignment for each entry from 128 to 255 in order; a stored 0 is returned by
			// GetValue as it is.
			f_winpc[128] = 199;
			f_winpc[129] = 252;
			f_winpc[130] = 233;
			f_winpc[131] = 226;
			f_winpc[132] = 228;
			f_winpc[133] = 224;
			f_winpc[134] = 229;
			f_winpc[135] = 231;
			f_winpc[136] = 234;
			f_winpc[137] = 235;
			f_winpc[138] = 232;
			f_winpc[139] = 239;
			f_winpc[140] = 238;
			f_winpc[141] = 236;
			f_winpc[142] = 196;
			f_winpc[143] = 197;
			f_winpc[144] = 201;
			f_winpc[145] = 230;
			f_winpc[146] = 198;
			f_winpc[147] = 244;
			f_winpc[148] = 246;
			f_winpc[149] = 242;
			f_winpc[150] = 251;
			f_winpc[151] = 249;
			f_winpc[152] = 255;
			f_winpc[153] = 214;
			f_winpc[154] = 220;
			f_winpc[155] = 128;
			f_winpc[156] = 163;
			f_winpc[157] = 165;
			f_winpc[158] = 0;
			f_winpc[159] = 131;
			f_winpc[160] = 225;
			f_winpc[161] = 237;
			f_winpc[162] = 243;
			f_winpc[163] = 250;
			f_winpc[164] = 241;
			f_winpc[165] = 209;
			f_winpc[166] = 170;
			f_winpc[167] = 176;
			f_winpc[168] = 0;
			f_winpc[169] = 0;
			f_winpc[170] = 172;
			f_winpc[171] = 189;
			f_winpc[172] = 188;
			f_winpc[173] = 0;
			f_winpc[174] = 171;
			f_winpc[175] = 187;
			f_winpc[176] = 32;
			f_winpc[177] = 32;
			f_winpc[178] = 32;
			f_winpc[179] = 124;
			f_winpc[180] = 124;
			f_winpc[181] = 124;
			f_winpc[182] = 124;
			f_winpc[183] = 151;
			f_winpc[184] = 61;
			f_winpc[185] = 124;
			f_winpc[186] = 124;
			f_winpc[187] = 61;
			f_winpc[188] = 61;
			f_winpc[189] = 151;
			f_winpc[190] = 61;
			f_winpc[191] = 151;
			f_winpc[192] = 152;
			f_winpc[193] = 43;
			f_winpc[194] = 43;
			f_winpc[195] = 124;
			f_winpc[196] = 151;
			f_winpc[197] = 43;
			f_winpc[198] = 124;
			f_winpc[199] = 124;
			f_winpc[200] = 61;
			f_winpc[201] = 61;
			f_winpc[202] = 61;
			f_winpc[203] = 61;
			f_winpc[204] = 124;
			f_winpc[205] = 61;
			f_winpc[206] = 61;
			f_winpc[207] = 61;
			f_winpc[208] = 43;
			f_winpc[209] = 61;
			f_winpc[210] = 43;
			f_winpc[211] = 151;
			f_winpc[212] = 61;
			f_winpc[213] = 61;
			f_winpc[214] = 151;
			f_winpc[215] = 43;
			f_winpc[216] = 61;
			f_winpc[217] = 151;
			f_winpc[218] = 151;
			f_winpc[219] = 0;
			f_winpc[220] = 0;
			f_winpc[221] = 0;
			f_winpc[222] = 0;
			f_winpc[223] = 0;
			f_winpc[224] = 0;
			f_winpc[225] = 223;
			f_winpc[226] = 0;
			f_winpc[227] = 182;
			f_winpc[228] = 0;
			f_winpc[229] = 0;
			f_winpc[230] = 0;
			f_winpc[231] = 0;
			f_winpc[232] = 0;
			f_winpc[233] = 0;
			f_winpc[234] = 0;
			f_winpc[235] = 0;
			f_winpc[236] = 0;
			f_winpc[237] = 0;
			f_winpc[238] = 0;
			f_winpc[239] = 0;
			f_winpc[240] = 0;
			f_winpc[241] = 177;
			f_winpc[242] = 0;
			f_winpc[243] = 0;
			f_winpc[244] = 0;
			f_winpc[245] = 0;
			f_winpc[246] = 0;
			f_winpc[247] = 0;
			f_winpc[248] = 186;
			f_winpc[249] = 149;
			f_winpc[250] = 183;
			f_winpc[251] = 187;
			f_winpc[252] = 0;
			f_winpc[253] = 178;
			f_winpc[254] = 0;
			f_winpc[255] = 0;
		}
	}
}
