// Stand-in for Silverlight's dispatcher (the plug-in can't be had here): what is queued runs on
// one thread, the one that runs the dispatcher.
using System.Collections.Concurrent;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        public void BeginInvoke(Action action)
        {
            queue.Add(action);
        }

        /// <summary>
        /// Runs what is queued, and what is queued meanwhile, until nothing comes for quiet. An
        /// exception goes to the application, as in the plug-in.
        /// </summary>
        public void Run(TimeSpan quiet)
        {
            Action action;
            while (queue.TryTake(out action, quiet))
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    if (Application.Current == null || !Application.Current.RaiseUnhandledException(ex))
                        throw;
                }
            }
        }
    }
}
