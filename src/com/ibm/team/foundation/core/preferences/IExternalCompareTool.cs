/*
 * Describes one external compare program by name and display name. For each of three modes
 * (two-way, three-way and auto) it has a Supports flag, an executable and argument strings.
 * Two-way keeps separate local and remote argument strings; the other two modes keep a single one.
 */
using System;

namespace com.ibm.team.foundation.core.preferences
{
    public interface IExternalCompareTool
    {
        String Name
        {
            get;
            set;
        }

        String DisplayName
        {
            get;
            set;
        }

        Boolean SupportsCompare
        {
            get;
            set;
        }

        String TwoWayExecutable
        {
            get;
            set;
        }

        String TwoWayLocalArguments
        {
            get;
            set;
        }

        String TwoWayRemoteArguments
        {
            get;
            set;
        }

        Boolean SupportsThreeWayCompare
        {
            get;
            set;
        }

        String ThreeWayExecutable
        {
            get;
            set;
        }

        String ThreeWayArguments
        {
            get;
            set;
        }

        Boolean SupportsAuto
        {
            get;
            set;
        }

        String AutoExecutable
        {
            get;
            set;
        }

        String AutoArguments
        {
            get;
            set;
        }
    }
}
