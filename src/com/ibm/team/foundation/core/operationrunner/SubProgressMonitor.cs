using System;

namespace com.ibm.team.foundation.core.operationrunner
{
    /**
     * <summary>
     * @since 3.0
     * A progress monitor class that forwards all methods to the parent monitor.
     * This class is instantiatiable and can also be subclassed to implement
     * useful behaviors.
     * </summary>
     */

    public class SubProgressMonitor : IProgressMonitor
    {
        /**
         * <summary>
         * The parent progress monitor.  This can be <code>null</code>,
         * in which case all progress is discarded.
         * </summary>
         */
        private readonly IProgressMonitor parentMonitor;

        /**
         * <summary>
         * Number of tick marks (1..parentTicks) in the parent progress monitor
         * we have been allocated.
         * </summary>
         * @since 3.1
         */
        private readonly int parentTicks;

        /**
            * <summary>
            * Number of tick marks (0..parentTicks) that have been sent to the parent
            * progress monitor from this tasks behalf. Always less than or equal to
            * parentTicks.
            * </summary>
            */
        private int nestedBeginTasks = 0;
        /// <summary>
        /// Parent ticks per unit of this monitor's work, fixed by the first BeginWork. For example,
        /// 10 parent ticks over 100 units gives 0.1.
        /// </summary>
        private double scale = 0;
        /// <summary>
        /// The running total already forwarded, used to stop at parentTicks and to compute the
        /// balance that Done sends.
        /// </summary>
        private double sentToParent = 0;
        /// <summary>
        /// Records whether a subtask name was pushed, so that Done only clears the parent's label
        /// when this monitor set it.
        /// </summary>
        private Boolean hasSubTask = false;

        /**
         * <summary>
             * Creates a new SubProgressMonitor that will forward ticks to
             * the given parent monitor. Note that due to rounding effects not
             * all ticks reported to this progress monitor will be forwarded.
             * This occurs if more than one progress monitor is created on the same
             * progress monitor. Example:
             * <code>
             *      IProgressMonitor pm = getMonitor();
             *      pm.beginTask("main work", 100);
             *      
             *      IProgressMonitor sub1= new SubProgressMonitor(pm, 50);
             *      IProgressMonitor sub2= new SubProgressMonitor(pm, 50);
             *      
             *      sub1.beginTask("sub work 1", 50);
             *      sub2.beginTask("sub work 2", 50);
             *      
             *      for (int i = 0; i &lt; 49; i++) { // stop 1 tick short to avoid rounding error
             *          Thread.yield();
             *          pm.internalWorked(1);
             *          sub1.internalWorked(1);
             *          sub2.internalWorked(1);
             *      }
             *      
             *      sub1.done();
             *      sub2.done();
             *      pm.done();
             * </code>
             * </summary>
             * <param name="monitor" type="com.ibm.team.foundation.core.operationrunner.IProgressMonitor">
             *      The monitor that will receive the progressed forwarded by this monitor.
             *      Must not be <code>null</code>
             * </param>
             * <param name="ticks" type="int">
             *      The number of ticks in the parent progress monitor
             *      that are to be allocated to this sub progress monitor.
             * </param>
             * <remarks>
             * Rules on using a sub progress monitors with prestart checks:
             * 
             * <p>
             * Sub progress monitors are special and IProgressMonitor.beginTask behaves differently
             * then for other types of progress monitors.
             * 
             * <p>
             * The first call to beginTask translates and forwards to the parent monitor. The amount
             * specified in beginTask (the totalWork) is mapped into the number of ticks allocated
             * for the sub progress monitor in the constructor.
             * 
             * <p>
             * Subsequent calls to beginTask maintain the ticks allocated for the sub progress monitor
             * to the parent monitor but, a worked call is synthesized to the parent (taking the place of any
             * tick marks not forwarded from internalWorked calls) and is not forwarded on the subsequent
             * beginTask call. This allows child runnables to call beginTask without disturbing the ticks
             * allocated by the parent.  This works for any depth of nested beginTask calls on the sub progress 
             * monitor.  For example:
             * 
             * <p>
             * Each pair of beginTask/done calls has its own depth within a nested hierarchy.
             *<pre>{@code
                 SubProgressMonitor monitor; (allocate 10 ticks in parent)
                                          .beginTask(null, 100)                      0/10
                                          .internalWorked(10)                       10/10
                                          .beginTask(null, 100) (orphaned)          10/10
                                          .internalWorked(40)                       14/10
                                          .beginTask("Request 1",50) <= inner job   14/10
                                              .internalWorked(10)                   20/10
                                              .internalWorked(10)                   26/10
                                              .beginTask("Sub request",100)         26/10
                                                      .internalWorked(20)           33/10
                                                     .beginTask("Sub subrequest",50) 33/10
                                                         internalWorked(15)          37/10
                                                     .done()                         37/10
                                                     .internalWorked(25)             42/10
                                              .done()                             42/10
                                              .internalWorked(10)                 46/10
                                          .done()                             46/10
                                          .internalWorked(54)                 50/10     
    /*                                      .beginTask(null, 100) orphaned"Request 0" 50/10
                                              .internalWorked(75)                   65/10
                                              .internalWorked(75)                   75/10
                                          .done()                             140/10
                                          .internalWorked(10) orphaned        150/10
                                          .{@}
                                          }</pre>	
             * </remarks> 
             */
        public SubProgressMonitor(IProgressMonitor monitor, int ticks)
        {
            // Every member forwards to the parent without a null check, so a null parent is
            // rejected here.
            if (monitor == null)
            {
                throw new ArgumentNullException("Parent monitor must not be null");
            }
            parentMonitor = monitor;
            // Negative allocations are clamped to zero, which makes every later forward a no-op.
            parentTicks = ticks > 0 ? ticks : 0;
        }

        public void BeginWork(String taskName, int totalWork)
        {
            // Only the outermost BeginWork sets the scale; nested calls only raise the depth, so
            // the parent's allocation is untouched.
            nestedBeginTasks++;
            if (nestedBeginTasks > 1)
            {
                return;
            }
            // A totalWork of zero or less gives a scale of 0, so Worked forwards nothing and Done
            // later sends the whole allocation.
            scale = totalWork <= 0 ? 0 : ((double)parentTicks) / totalWork;
            if (!(string.IsNullOrEmpty(taskName)))
            {
                Subtask = taskName;
            }
        }

        public string Subtask
        {
            set
            {
                // A null name is ignored; an empty string is still forwarded.
                if (value == null)
                {
                    return;
                }
                hasSubTask = true;
                parentMonitor.Subtask = value;
            }
        }


        public void Worked(int work)
        {
            InternalWorked(work);
        }


        public void InternalWorked(double work)
        {
            // Work is forwarded only at depth 1 and until the allocation is reached; work reported
            // inside nested tasks is dropped.
            if (sentToParent >= parentTicks || nestedBeginTasks != 1)
            {
                return;
            }

            // Because the cap is checked before adding, the final call can push sentToParent
            // slightly past parentTicks.
            double amount = work > 0 ? scale * work : 0;

            parentMonitor.InternalWorked(amount);
            sentToParent += amount;
        }

        public void Done()
        {
            // An unmatched Done is ignored, and inner Done calls only lower the depth.
            if (nestedBeginTasks == 0 || --nestedBeginTasks > 0)
            {
                return;
            }
            // Tops the parent up to exactly the allocated ticks. For example, with 10 ticks and
            // 6.5 sent, 3.5 more are forwarded.
            double remaining = parentTicks - sentToParent;
            if (remaining > 0)
            {
                parentMonitor.InternalWorked(remaining);
            }
            if (hasSubTask)
            {
                parentMonitor.Subtask = string.Empty;
            }
            // The scale is kept, so work reported after this Done at depth 0 is still dropped by
            // the depth check.
            sentToParent = 0;
        }

        public Boolean Canceled
        {
            get
            {
                // Cancellation is only read from the parent, so requesting it anywhere in the
                // chain reaches every sub monitor.
                return parentMonitor.Canceled;
            }
        }

        public IProgressMonitor ParentMonitor
        {
            get { return parentMonitor; }
        }
    }
}
