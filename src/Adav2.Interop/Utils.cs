/*
 * Helpers for the native interop: the DLL name used by the imports, conversion of native strings
 * and zero-terminated double lists, and display names for medium types.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Adav2.Interop
{
    public class Utils
    {
        public const string ADAV_DLL_NAME = @"adav2.dll";

        public static string GetStringFromIntPtr(IntPtr p)
        {
            // Reads UTF-16 up to the first null character, and a zero pointer gives null.
            return Marshal.PtrToStringUni(p);
        }
        /// <summary>
        /// Reads doubles one at a time, 8 bytes apart, until it reads 0.0, which is not added.
        /// Memory holding 4.0, 8.0, 0.0 gives {4.0, 8.0}, and a first value of 0.0 gives an empty
        /// list.
        /// </summary>
        public static List<double> GetDoublesFromIntPtr(IntPtr p)
        {
            double[] dArr = new Double[1];

            List<double> l = new List<double>();

            Marshal.Copy(p, dArr, 0, 1);

            while (dArr[0] != 0)
            {
                l.Add(dArr[0]);
                Int64 next = p.ToInt64();
                next += sizeof(double);
                p = new IntPtr(next);
                Marshal.Copy(p, dArr, 0, 1);

            }
            return l;
        }

        public static string MediumTypeToString(Types.MediumType mediumType)
        {
		    switch(mediumType)
		    {
            case Types.MediumType.CD_ROM:
			    {
				    return "CD-ROM";
			    }
            case Types.MediumType.CD_R:
			    {
				    return "CD-R";
			    }
            case Types.MediumType.CD_RW:
			    {
				    return "CD-RW";
			    }
            case Types.MediumType.DVD_ROM:
			    {
				    return "DVD-ROM";
			    }
            case Types.MediumType.DVD_RAM:
			    {
				    return "DVD-RAM";
			    }
            case Types.MediumType.DVD_DASH_R:
			    {
				    return "DVD-R";
			    }
            case Types.MediumType.DVD_DASH_RW:
			    {
				    return "DVD-RW";
			    }
            case Types.MediumType.DVD_PLUS_R:
			    {
				    return "DVD+R";
			    }
            case Types.MediumType.DVD_PLUS_RW:
			    {
				    return "DVD+RW";
			    }
            case Types.MediumType.DVD_PLUS_R_DL:
			    {
				    return "DVD+R DL";
			    }
            case Types.MediumType.DVD_DASH_R_DL:
			    {
				    return "DVD-R DL";
			    }
            case Types.MediumType.BD_ROM:
			    {
				    return "BD-ROM";
			    }
            case Types.MediumType.BD_R:
			    {
				    return "BD-R";
			    }
            case Types.MediumType.BD_RE:
			    {
				    return "BD-RE";
			    }
		    }

		    // UNKNOWN and NONE have no case and give an empty string. LAST shares the value 14
		    // with BD_RE and so gives "BD-RE".
		    return "";
        }
    }
}
