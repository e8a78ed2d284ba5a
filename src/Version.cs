namespace Autodesk.InventorBuilder
{
    static internal class VersionInfo
    {
        /// <summary>
        /// Four dotted numeric parts, in the major.minor.build.revision form that .NET assembly
        /// versions use.
        /// </summary>
        public const string AssemblyVersion = "29.0.16200.0000";
        /// <summary>
        /// Kept as strings, not numbers, so they can be placed straight into text.
        /// </summary>
        public const string ProductVersionYear = "2025";
        public const string ProductVersionNumberMajor = "29";

        /// <summary>
        /// Each notice runs from the year in the constant's name to the same end year, so the only
        /// difference between these notices is the starting year.
        /// </summary>
        public const string CopyRightFrom1996 = "Copyright © 1996-2024 Autodesk, Inc.";
        public const string CopyRightFrom1997 = "Copyright © 1997-2024 Autodesk, Inc.";
        public const string CopyRightFrom1998 = "Copyright © 1998-2024 Autodesk, Inc.";
        public const string CopyRightFrom1999 = "Copyright © 1999-2024 Autodesk, Inc.";
        public const string CopyRightFrom2000 = "Copyright © 2000-2024 Autodesk, Inc.";
        public const string CopyRightFrom2001 = "Copyright © 2001-2024 Autodesk, Inc.";
        public const string CopyRightFrom2002 = "Copyright © 2002-2024 Autodesk, Inc.";
        public const string CopyRightFrom2003 = "Copyright © 2003-2024 Autodesk, Inc.";
        public const string CopyRightFrom2004 = "Copyright © 2004-2024 Autodesk, Inc.";
        public const string CopyRightFrom2005 = "Copyright © 2005-2024 Autodesk, Inc.";
        public const string CopyRightFrom2006 = "Copyright © 2006-2024 Autodesk, Inc.";
        public const string CopyRightFrom2007 = "Copyright © 2007-2024 Autodesk, Inc.";
        public const string CopyRightFrom2008 = "Copyright © 2008-2024 Autodesk, Inc.";
        public const string CopyRightFrom2009 = "Copyright © 2009-2024 Autodesk, Inc.";
        public const string CopyRightFrom2010 = "Copyright © 2010-2024 Autodesk, Inc.";
        public const string CopyRightFrom2011 = "Copyright © 2011-2024 Autodesk, Inc.";
        public const string CopyRightFrom2012 = "Copyright © 2012-2024 Autodesk, Inc.";
        public const string CopyRightFrom2013 = "Copyright © 2013-2024 Autodesk, Inc.";
        public const string CopyRightFrom2014 = "Copyright © 2014-2024 Autodesk, Inc.";
        public const string CopyRightFrom2015 = "Copyright © 2015-2024 Autodesk, Inc.";
        public const string CopyRightFrom2016 = "Copyright © 2016-2024 Autodesk, Inc.";
        public const string CopyRightFrom2017 = "Copyright © 2017-2024 Autodesk, Inc.";
        /// <summary>
        /// From this constant onward, every notice shows one year instead of a range, so the year
        /// in the name no longer appears in the text and all of these notices are identical.
        /// </summary>
        public const string CopyRightFrom2018 = "Copyright © 2024 Autodesk, Inc.";
        public const string CopyRightFrom2019 = "Copyright © 2024 Autodesk, Inc.";
        public const string CopyRightFrom2020 = "Copyright © 2024 Autodesk, Inc.";
        public const string CopyRightFrom2021 = "Copyright © 2024 Autodesk, Inc.";
        public const string CopyRightFrom2022 = "Copyright © 2024 Autodesk, Inc.";
        public const string CopyRightFrom2023 = "Copyright © 2024 Autodesk, Inc.";
        public const string CopyRightFrom2024 = "Copyright © 2024 Autodesk, Inc.";
    }
}
