/*
 * Runs plugins from worker tasks and checks the prompts they raise in the component's impediment
 * queue. Each test starts a run on the thread pool, polls the queue until a prompt appears,
 * answers it with Processed, and then reads the run's boolean result under a timeout. Prompt ids,
 * the retry mark for a source and the saved-login rule all carry over between runs on one
 * component, so the order of runs inside a test matters. One test installs a counting
 * synchronization context during Init to see where queue changes are raised. Another checks that
 * disposing the component ends a waiting run with false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PluginsManager;
using Xunit;

namespace CytaRo.Tests
{
    public unsafe class PluginPromptsTests
    {
        /// <summary>
        /// Counts calls to Send so a test can see how often work was marshalled through this
        /// context; base.Send runs the callback at once on the calling thread.
        /// </summary>
        private sealed class CountingContext : SynchronizationContext
        {
            /// <summary>
            /// Incremented with Interlocked because Send may be entered from whichever thread adds
            /// to the queue.
            /// </summary>
            public int sends;

            public override void Send(SendOrPostCallback d, object state)
            {
                Interlocked.Increment(ref sends);
                base.Send(d, state);
            }
        }

        /// <summary>
        /// Polls every 10 ms for at most 500 tries, about five seconds, and returns quietly on
        /// timeout, so the caller's next assertion is what fails.
        /// </summary>
        private static void WaitUntil(Func<bool> condition)
        {
            for (int i = 0; i < 500 && !condition(); i++)
                Thread.Sleep(10);
        }

        /// <summary>
        /// Waits for the first prompt, then requires it to be the only one, so an unexpected second
        /// prompt fails the test.
        /// </summary>
        private static IManagedImpediment WaitForPrompt(IImpedimentQueueDataModel queue)
        {
            WaitUntil(() => queue.impediments.Count > 0);
            Assert.Single(queue.impediments);
            return queue.impediments[0];
        }

        /// <summary>
        /// Allows five seconds for the run to end; a plugin still blocked on an unanswered prompt
        /// fails here instead of hanging the test.
        /// </summary>
        private static bool Outcome(Task<bool> run)
        {
            Assert.True(run.Wait(5000));
            return run.Result;
        }

        private static Task<bool> Run(PluginsManagerComponent pmc, string source, bool needsLogin, bool needsCaptcha)
        {
            // Builds a host from the component's unmanaged pointer and runs the plugin on the
            // thread pool, because the run stays pending until its prompts are answered.
            CPluginHost host = CPluginHost.FromDll(pmc.getUnmanagedComponent());
            return Task.Run(() => host.RunPlugin(source, needsLogin, needsCaptcha));
        }

        [Fact]
        public void CaptchaIsQueuedAndItsAnswerReachesThePlugin()
        {
            using (PluginsManagerComponent pmc = new PluginsManagerComponent())
            {
                IImpedimentQueueDataModel queue = pmc.getImpedimentQueueDataModel();
                Task<bool> run = Run(pmc, "tube", false, true);
                IManagedImpediment prompt = WaitForPrompt(queue);
                Assert.IsAssignableFrom<ICaptchaImpediment>(prompt);
                // Ids count up per component: the first prompt gets 1 and the second run's prompt
                // gets 2.
                Assert.Equal(1, prompt.id);
                prompt.Processed(true);
                Assert.True(Outcome(run));
                // An answered prompt leaves the queue whether it was accepted or declined.
                Assert.Empty(queue.impediments);

                run = Run(pmc, "tube", false, true);
                prompt = WaitForPrompt(queue);
                Assert.Equal(2, prompt.id);
                prompt.Processed(false);
                Assert.False(Outcome(run));
                Assert.Empty(queue.impediments);
            }
        }

        [Fact]
        public void LoginRetryAndSaveRules()
        {
            using (PluginsManagerComponent pmc = new PluginsManagerComponent())
            {
                IImpedimentQueueDataModel queue = pmc.getImpedimentQueueDataModel();
                Task<bool> run = Run(pmc, "radio", true, false);
                ILoginImpediment login = Assert.IsAssignableFrom<ILoginImpediment>(WaitForPrompt(queue));
                // A first login for a source is not a retry and starts with saving off.
                Assert.False(login.isRetry);
                Assert.False(login.shouldSave);
                login.Processed(false);
                Assert.False(Outcome(run));

                // Cancelled once: the next login for that source is a retry; saving it stops further prompts.
                run = Run(pmc, "radio", true, true);
                login = Assert.IsAssignableFrom<ILoginImpediment>(WaitForPrompt(queue));
                Assert.True(login.isRetry);
                login.shouldSave = true;
                Assert.True(login.shouldSave);
                login.Processed(true);
                // With both login and captcha requested, the captcha prompt comes only after the
                // login is answered, and WaitForPrompt's single-item check holds because the login
                // has already left the queue.
                IManagedImpediment captcha = WaitForPrompt(queue);
                Assert.IsAssignableFrom<ICaptchaImpediment>(captcha);
                captcha.Processed(true);
                Assert.True(Outcome(run));

                // The saved login is used without any prompt, and with no captcha requested the
                // run succeeds at once.
                run = Run(pmc, "radio", true, false);
                Assert.True(Outcome(run));
                Assert.Empty(queue.impediments);
            }
        }
    
        [Fact]
        public void PromptsAddedOnAWorkerThreadAreAnnouncedOnTheInitContext()
        {
            CountingContext context = new CountingContext();
            SynchronizationContext previous = SynchronizationContext.Current;
            using (PluginsManagerComponent pmc = new PluginsManagerComponent())
            {
                IImpedimentQueueDataModel queue = pmc.getImpedimentQueueDataModel();
                // The context is current only while Init runs, so that is the only place the queue
                // can pick it up; the later insert happens on a worker thread.
                SynchronizationContext.SetSynchronizationContext(context);
                try
                {
                    queue.Init();
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(previous);
                }
                int changes = 0;
                queue.impediments.CollectionChanged += delegate { Interlocked.Increment(ref changes); };
                // The run is left waiting on its captcha; disposal at the end of the using block
                // ends it.
                Run(pmc, "tube", false, true);
                WaitUntil(() => changes > 0);
                // Exactly one CollectionChanged is raised for the single insert.
                Assert.Equal(1, changes);
                // The insert itself, with its notices, goes through the context.
                Assert.Equal(1, context.sends);
            }
        }

        [Fact]
        public void DisposeFailsWaitingPluginsAndMayRunTwice()
        {
            // No using block, because Dispose is called twice on purpose and the second call must
            // not throw.
            PluginsManagerComponent pmc = new PluginsManagerComponent();
            Task<bool> run = Run(pmc, "tube", true, false);
            // Waiting for the prompt ensures the plugin is blocked inside the host when disposal
            // happens.
            WaitForPrompt(pmc.getImpedimentQueueDataModel());
            pmc.Dispose();
            Assert.False(Outcome(run));
            pmc.Dispose();
        }
    }
}
