using System;
using System.Collections.Generic;
using CommonFunctionality;

namespace PBExtrAndAssessment
{
    /// <summary>
    /// PowerBuilder source: a workspace, target or library file, an exported object, or an
    /// object read from a library, with the place it was read from in the library.
    /// </summary>
    public class PBFile : CommonFileStruct
    {
        public string objectPBW { get; set; }
        public string objectPBT { get; set; }
        public string objectPBL { get; set; }
        public int objectOffset { get; set; }
        public int objectSize { get; set; }
        public DateTime objectCreated { get; set; }
        public short objectCommLength { get; set; }
        public short objectNameLength { get; set; }
        public List<string> ListDLL { get; set; } = new List<string>();

        public PBFile(FoundFile path, string fileType, string fullContent) : base(path, fileType, fullContent)
        {
            Language = "PowerBuilder";
        }
    }
}
