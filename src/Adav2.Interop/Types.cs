using System;
using System.Runtime.InteropServices;

namespace Adav2.Interop
{
    /// <summary>
    /// Contains the constants, enumerations and delegates of the ADAV DLL API
    /// </summary>
    public class Types
    {
        /// <summary>
        /// NoError code returned by functions of the DLL
        /// </summary>
        public const int ADAV_NOERROR = 0;

        /// <summary>
        /// Shares the value 0 with ADAV_NOERROR, so the two cannot be told apart by value.
        /// </summary>
        public const int ADAV_NULL = 0;
        /// <summary>
        /// Used when Checking a Drive if it has a medium or not, or timed out
        /// </summary>
        public enum ADAVCheckDisc
        {
            NODISC = 0,
            HASDISC = 1,
            TIMEOUT = 2
        }

        /// <summary>
        /// Values are not contiguous: 3 and 4 are unused. Casting a native int can therefore
        /// produce an undefined member.
        /// </summary>
        public enum ADAVUDFVersions
        {
            ADAV_UDF_DEFAULT = 0,
            ADAV_UDF_102 = 1,
            ADAV_UDF_150 = 2,
            ADAV_UDF_250 = 5,
            ADAV_UDF_260 = 6
        }

        /// <summary>
        /// Possible values for Action of the ProgressCallback
        /// </summary>
        public enum Actions
        {
            /// <summary>
            /// Numbered implicitly from 0, and the int action passed to ProgressCallback is read by
            /// this position. Inserting or reordering members shifts every later value.
            /// </summary>
            NONE,
            PROJECTPREPARE,
            PROJECTWRITE,
            PROJECTSIMULATEWRITE,
            PROJECTVERIFYWRITE,
            INPUTANALYSIS,
            PROJECTSTOREDISCIMAGE,
            PROJECTPREBUFFERING,
            PCMAUDIOSTREAMPREPARE,
            PCMAUDIOSTREAMOPEN,
            PROJECTCACHE
        };
        /// <summary>
        /// ADAV_WRITEMODE_xxx
        /// </summary>
        public enum WriteModes
        {
            /// <summary>
            /// AUTO is set to -1 so that DAO stays at 0 and TAO at 1.
            /// </summary>
            ADAV_WRITEMODE_AUTO = -1,
            ADAV_WRITEMODE_DAO = 0,
            ADAV_WRITEMODE_TAO = 1
        }

        public const int ADAV_APIVERSION = 11;
  
        /// <summary>
        /// Implicitly FALSE = 0 and TRUE = 1. Folder uses this type as a P/Invoke return, while
        /// DiscFactory compares native ints against (int)TRUE.
        /// </summary>
        public enum Bool
        {
            FALSE,
            TRUE
        }

	    /// <summary>
	    /// ADAV_DRIVEMEDIUM_xxx
	    /// </summary>
        public enum MediumType
        {
            /// <summary>
            /// UNKNOWN (-1) lies outside the NONE..LAST range. LAST aliases BD_RE (14), so it must
            /// move if a medium is added.
            /// </summary>
            UNKNOWN = -1
          ,       NONE      =0//- There is no medium inserted in the Drive
          ,       CD_ROM    =1//- Drive uses a CD-ROM
          ,       CD_R      =2//- Drive uses a CD-R
          ,       CD_RW     =3//- Drive uses a CD-RW
          ,       DVD_ROM   =4//- Drive uses a DVD-ROM
          ,       DVD_RAM   =5//- Drive uses a DVD-RAM
          ,       DVD_DASH_R      =6//- Drive uses a DVD-R
          ,       DVD_DASH_RW     =7//- Drive uses a DVD-RW
          ,       DVD_PLUS_R      =8//- Drive uses a DVD+R
          ,       DVD_PLUS_RW     =9//- Drive uses a DVD+RW
          ,       DVD_PLUS_R_DL   =10//- Drive uses a DVD+R DL
          ,       DVD_DASH_R_DL   =11//- Drive uses a DVD-R DL
          ,       BD_ROM    =12//- Drive uses a BD-ROM
          ,       BD_R      =13//- Drive uses a BD-R
          ,       BD_RE     =14//- Drive uses a BD-RE
          ,       LAST = 14
        };

        /// <summary>
        /// Properties for DRIVESPEED_xxx, pass without symbols! You may pass any value which is positive and not auto.
        /// </summary>
        public enum DriveSpeeds
        {
            /// <summary>
            /// Only AUTO is named. Other speeds are plain positive numbers cast to this type.
            /// </summary>
            AUTO = 0
        }
        
        /// <summary>
        /// ADAV_DRIVESPEEDUNIT_xxx
        /// </summary>
        public enum DriveSpeedUnits
        {
            XSPEED = 1,
            MAXKBPERSEC = 2
        };
        
        public enum Finalize
        {
            /// <summary>
            /// The order is AUTO = 0, YES = 1, NO = 2. OpenTray below uses NO = 0, YES = 1, AUTO =
            /// 2, so the two cannot be cast into each other.
            /// </summary>
            AUTO,
            YES,
            NO
        }
        
        public enum OpenTray
        {
            NO,
            YES,
            AUTO
        }

        /// <summary>
        /// StdCall lets native code invoke the delegate. The delegate instance must stay referenced
        /// while native code holds it, or the garbage collector may reclaim it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int ProgressCallback(IntPtr context, IntPtr ADAVObject, int action, double progress);
        /// <summary>
        /// Managed-side form of the callback, with action typed as Actions instead of a raw int.
        /// </summary>
        public delegate bool ProgressCallbackHandler(Actions action, double progress);

        public enum Results
        {
            /// <summary>
            /// Implicitly numbered from 0, so NOERROR matches ADAV_NOERROR. Every later code
            /// depends on its position, and inserting a member renumbers all that follow.
            /// </summary>
            NOERROR,
            INTERNAL,
		    UNSUPPORTEDAPIVERSION,
            OUTOFMEMORY,
            INVALIDPARAM,
            NOSUCHOBJECT,

		    NOTFOUND

	        , NOTSUPPORTED
	        , ABORTED
	        , ALREADYEXISTS
	        , NOTAFILE
	        , NOTAFOLDER
	        , UNSUPPORTEDFORMAT
	        , NOTPREPARED

	        , INCOMPATIBLEFILEFORMAT
	        , DEVICE
	        , DEVICECANNOTWRITE
	        , BUFFERUNDERRUN

            //ADAV_RESULT_NODISCINDRIVE - No medium found in the drive
	        , NODISCINDRIVE
            //ADAV_RESULT_DISCNOTVIRTUAL - Returned when the disc handle of the project has a wrong type
	        , DISCNOTVIRTUAL
            //ADAV_RESULT_DISCNOTWRITABLE - Returned when writing a project, means that the disc is not writable
	        , DISCNOTWRITABLE
            //ADAV_RESULT_DISCNOTERASABLE - Returned when erasing a project, means that the disc is not erasable. Depends from several aspects
	        , DISCNOTERASABLE
            //ADAV_RESULT_DISCLOST - Returned by ADAV project activities, means that unexpectedly the disc was no more present in the drive
	        , DISCLOST
	        , DISCCONTENTSINUSE

	        , DISCEMPTY
	        , DISCNOTEMPTY
            //ADAV_RESULT_NODATACOMPONENT - A disc needs a data component
	        , NODATACOMPONENT
            //ADAV_RESULT_NOAUDIOCOMPONENT - A disc needs an audio component
	        , NOAUDIOCOMPONENT
	        , NOVIDEOCOMPONENT

            //ADAV_RESULT_UNSUPPORTEDDISCTYPE - Self explained
	        , UNSUPPORTEDDISCTYPE
            //ADAV_RESULT_NODESTDISC - Returned when starting a project, whereas the destination disc object is missing, not inserted or the like
	        , NODESTDISC
            //ADAV_RESULT_NOSOURCEDISC - Returned when starting a project, whereas the source disc object is missing, not inserted or the like
	        , NOSOURCEDISC
            //ADAV_RESULT_NOTENOUGHSPACEONDESTDISC - All project writing activities couldn't be started cause the destination disc hasn't enough space left. Depending on the project settings it would even appear when a warning level e.g. 80MB left is reached. Depending on the "ignore warning levels" settings, it will appear shortly before the real end of the disc has been reached.
	        , NOTENOUGHSPACEONDESTDISC
	        , PROJECTNOTWRITTEN
            
            //ADAV_RESULT_READINPUTERROR - The name says anything, the error can happen when system I/O fails tyically when a file was being readed e.g. an scanned imported by file or the like.
	        , READINPUT
	        , STREAMALREADYOPEN
	        , STREAMNOTOPEN
            //ADAV_RESULT_INCOMPATIBLEFILESYSTEM - Thrown when ADAV::DiscDataReadFile() fails because the disc's file system doesn't support the file access method.
	        , INCOMPATIBLEFILESYSTEM
            //ADAV_RESULT_BROKENFILESYSTEM - This is the worst case where ADAV is not even able to find a volume ID while imporing a data's file system
	        , BROKENFILESYSTEM
            //ADAV_RESULT_DESTDISCLOST - This is even getting to the real critical errors, means that his library expected the destination disc in the drives, but the system has been unplugged for example
	        , DESTDISCLOST
            //ADAV_RESULT_SOURCEDISCLOST - This is even getting to the real critical errors, means that his library expected the source disc in the drives, but the system has been unplugged for example
	        , SOURCEDISCLOST
            
            //ADAV_RESULT_INVALIDLICENSE - Returned only from ADAV_CreateProject, means that the library initialized correctly, but licensing information was invalid for the requested project.
	        , INVALIDLICENSE
        };
    }
}
