/*
 * Checks the COMM API wrappers for kernel semaphores and events against their waiting rules:
 * counts, timeouts, a signal from another thread, manual versus auto reset, and names that are
 * opened twice. Each test creates its own handles with a default SECURITY_ATTRIBUTES value.
 */
using System.Threading;
using COMM;
using Xunit;

namespace Toolkit.Tests
{
    public class ApiTests
    {
        /// <summary>
        /// These are the results of WaitForSingleObject: 0 when the object was signalled, and 258
        /// when the timeout ran out first.
        /// </summary>
        const int WAIT_OBJECT_0 = 0, WAIT_TIMEOUT = 258;
        API.SECURITY_ATTRIBUTES sa = new API.SECURITY_ATTRIBUTES();

        [Fact]
        public void ASemaphoreLetsItsCountThroughThenTimesOut()
        {
            // The initial count is 2 and the maximum is 3, so two zero-timeout waits succeed and
            // the third times out at count 0.
            int h = API.CreateSemaphore(ref sa, 2, 3, null);
            Assert.Equal(WAIT_OBJECT_0, API.WaitForSingleObject(h, 0));
            Assert.Equal(WAIT_OBJECT_0, API.WaitForSingleObject(h, 0));
            Assert.Equal(WAIT_TIMEOUT, API.WaitForSingleObject(h, 50));
            int previous = -1;
            // Releasing 3 raises the count from 0 to the maximum and reports the old count 0, so
            // one more release goes past the maximum and returns 0.
            Assert.NotEqual(0, API.ReleaseSemaphore(h, 3, ref previous));
            Assert.Equal(0, previous);
            Assert.Equal(0, API.ReleaseSemaphore(h, 1, ref previous));
            // The failed release left the count at 3, so an infinite wait returns at once.
            Assert.Equal(WAIT_OBJECT_0, API.WaitForSingleObject(h, API.INFINITE));
            Assert.NotEqual(0, API.CloseHandle(h));
        }

        [Fact]
        public void AnEventWaitsWhileResetAndReturnsWhenSetFromAnotherThread()
        {
            // The event is manual reset (1) and starts unsignalled (0), so waits time out until
            // the other thread sets it about 100 ms later.
            int h = API.CreateEvent(ref sa, 1, 0, null);
            Assert.Equal(WAIT_TIMEOUT, API.WaitForSingleObject(h, 50));
            new Thread(() => { Thread.Sleep(100); API.SetEvent(h); }).Start();
            Assert.Equal(WAIT_OBJECT_0, API.WaitForSingleObject(h, 5000));
            Assert.Equal(WAIT_OBJECT_0, API.WaitForSingleObject(h, 0));
            API.ResetEvent(h);
            Assert.Equal(WAIT_TIMEOUT, API.WaitForSingleObject(h, 50));
            // This event is auto reset and starts signalled: the first wait takes the signal and
            // the next one times out.
            int auto = API.CreateEvent(ref sa, 0, 1, null);
            Assert.Equal(WAIT_OBJECT_0, API.WaitForSingleObject(auto, 0));
            Assert.Equal(WAIT_TIMEOUT, API.WaitForSingleObject(auto, 0));
            API.CloseHandle(h);
            API.CloseHandle(auto);
        }

        [Fact]
        public void ASecondCreateOfANameOpensItAndSaysAlreadyExists()
        {
            int first = API.CreateSemaphore(ref sa, 0, 1, "toolkit-test");
            Assert.Equal(0, API.GetLastError());
            // A second create of the name returns the same semaphore, so a release through second
            // lets a wait on first succeed.
            int second = API.CreateSemaphore(ref sa, 0, 1, "toolkit-test");
            Assert.NotEqual(0, second);
            Assert.Equal(API.ERROR_ALREADY_EXISTS, API.GetLastError());
            int previous = 0;
            API.ReleaseSemaphore(second, 1, ref previous);
            Assert.Equal(0, API.WaitForSingleObject(first, 0));
            int ev = API.CreateEvent(ref sa, 1, 0, "toolkit-test");
            Assert.Equal(0, API.GetLastError());
            API.CreateEvent(ref sa, 1, 0, "toolkit-test");
            Assert.Equal(API.ERROR_ALREADY_EXISTS, API.GetLastError());
            API.CloseHandle(first);
            API.CloseHandle(second);
            // Once both semaphore handles are closed, the name is free and the create reports no
            // error.
            API.CreateSemaphore(ref sa, 0, 1, "toolkit-test");
            Assert.Equal(0, API.GetLastError());
        }
    }
}
