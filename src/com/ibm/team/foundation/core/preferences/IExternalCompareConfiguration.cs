/*
 * Holds the external compare settings. The external editor and auto mode each get an on/off flag,
 * an integer filter instruction and a filter string. One string of compare properties is kept as
 * well.
 */
using System;

namespace com.ibm.team.foundation.core.preferences
{
    public interface IExternalCompareConfiguration
    {
        Boolean UseExternalEditor 
        {
            get;
            set;
        }
        
        Int32 ExternalEditorFilterInstruction
        {
            get;
            set; 
        }

        String ExternalEditorFilter
        {
            get;
            set; 
        }

        Boolean UseExternalAuto
        {
            get;
            set;
        }

        Int32 ExternalAutoFilterInstruction
        {
            get;
            set; 
        }

        String ExternalAutoFilter
        {
            get;
            set; 
        }

        String CompareProperties
        {
            get;
            set;
        }
    }
}
