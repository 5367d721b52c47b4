/*
 * Event data for bar callbacks, carrying the bar's Tag value as Handler.
 */
namespace com.ibm.team.foundation.ui.graphs.args
{
    public class BarGraphEventArgs
    {
        public object Handler { get; private set; }

        public BarGraphEventArgs(object handler)
        {
            Handler = handler;
        }
    }
}
