/*
 * Bundles an AutoResetEvent and a WPF Window into one object with public, directly assignable
 * fields.
 */
using System.Windows;
using System.Windows.Controls;
using System.Threading;

namespace com.ibm.team.explorer.admin
{
    internal class ThreadData
    {
        public AutoResetEvent _Sync;
        public Window _Window;
    }
}
