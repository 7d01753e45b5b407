/*
 * Builds the native prompt queue, its managed queue and the plug-in host, in that order; Release
 * frees the host first, then the queue.
 */
using System.Runtime.InteropServices;

namespace PluginsManager
{
    public unsafe partial class PluginsManagerComponent
    {
        private CImpedimentQueue* m_pImpedQueueNative;

        public PluginsManagerComponent()
        {
            m_pImpedQueueNative = CImpedimentQueueData.Create();
            m_impedQueue = new CManagedImpedimentQueue(m_pImpedQueueNative);
            // Ask returns false while this link is null, so it is set before the host exists.
            CImpedimentQueueData.Get(m_pImpedQueueNative).managed = m_impedQueue;
            m_pPMTormeraDll = CPluginHost.Create(m_pImpedQueueNative);
        }

        /// <summary>
        /// The prompt queue the kernel hands to MainWnd.AddDataModel.
        /// </summary>
        public IImpedimentQueueDataModel getImpedimentQueueDataModel()
        {
            return m_impedQueue;
        }

        private void Release()
        {
            // A second Release finds the host cleared and returns.
            if (m_pPMTormeraDll == null)
                return;
            m_impedQueue.Dispose();
            CPluginHost.Free(m_pPMTormeraDll);
            CImpedimentQueueData.Free(m_pImpedQueueNative);
            m_pPMTormeraDll = null;
            m_pImpedQueueNative = null;
        }
    }
}
