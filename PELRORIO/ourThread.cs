/*
 * Runs a delegate on the thread that owns a control. From another thread it goes through
 * Control.Invoke, which waits until the delegate finishes; otherwise the delegate is called
 * directly.
 */
using System;
using System.Windows.Forms;

namespace PELRORIO {
    public class ourThread {

        public ourThread() {

        }

        public static void Invoke(Control ctr, Delegate del) {
            if (ctr.InvokeRequired) {
                ctr.Invoke(del);
                // Returning here keeps the delegate from running a second time on the calling
                // thread.
                return;
            }
            del.DynamicInvoke(null);
        }

        public static void Invoke(Control ctr, Delegate del, object[] obj) {
            if (ctr.InvokeRequired) {
                ctr.Invoke(del, obj);
                return;
            }
            del.DynamicInvoke(obj);
        }
    }
}
