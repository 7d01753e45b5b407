/*
 * Wraps a native plugins-manager object for managed code and also keeps a managed impediment
 * queue. The raw pointer can be handed back to native code as its ITormeraDll interface.
 * Disposing, explicitly or otherwise, ends in Release, so a released component should not be used
 * again.
 */
using System;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace PluginsManager
{
    public unsafe partial class PluginsManagerComponent : IDisposable
    {
        /// <summary>
        /// The cast in getUnmanagedComponent relies on this object also being usable as an
        /// ITormeraDll.
        /// </summary>
        private PMTormeraDll* m_pPMTormeraDll;
        /// <summary>
        /// Not disposed by either Dispose path in this part of the class.
        /// </summary>
        private CManagedImpedimentQueue m_impedQueue;

        private void DestroyManaged()
        {
            this.Release();
        }

        /// <summary>
        /// Returns the same native pointer, viewed through its ITormeraDll interface.
        /// </summary>
        public unsafe ITormeraDll* getUnmanagedComponent()
        {
            ITormeraDll* c = (ITormeraDll*)m_pPMTormeraDll;
            return c;
        }

        /// <summary>
        /// Both branches end in Release, because DestroyManaged only forwards to it.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DestroyManaged();
            }
            else
            {
                this.Release();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
