/*
 * Runs UpdateManager end to end: each test points SELLAVIA_UPDATE_URL at a temporary file URL or a
 * loopback port, starts a search and awaits the SearchCompleted result. Search wraps that event in
 * a task with a 30 second limit and first checks that SearchUpdate answered Searching. Outcomes
 * covered are Available with its link and progress, UpToDate, ServerError both before and after a
 * download, and SearchCanceled.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace SellaVia.Update.Contracts.Tests
{
    // one class: SELLAVIA_UPDATE_URL is process-wide
    public class UpdateManagerTests
    {
        const string List = "<updates><program name=\"DemoApp\" version=\"1.1.0.0\" link=\"http://127.0.0.1:8000/DemoApp-1.1.zip\" /></updates>";

        /// <summary>
        /// A two-part Version such as 1.1 gives Build and Revision "-1", which ReadUpdateList
        /// raises to 0.
        /// </summary>
        static IProgramData Data(string name, Version version)
        {
            return new ProgramData
            {
                Name = name,
                MajorRelease = version.Major.ToString(),
                MinorRelease = version.Minor.ToString(),
                Build = version.Build.ToString(),
                Revision = version.Revision.ToString()
            };
        }

        static string ListFile(string content)
        {
            // Writes the content to a new temp file and returns its file URI, which WebClient
            // downloads like a web address.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, content);
            return new Uri(path).AbsoluteUri;
        }

        static Task<IUpdateResult> Search(UpdateManager updateMan, string url, IProgramData data)
        {
            var completed = new TaskCompletionSource<IUpdateResult>();
            // Subscribed before SearchUpdate starts the download, so an early completion is not
            // missed.
            updateMan.SearchCompleted += result => completed.SetResult(result);
            Environment.SetEnvironmentVariable("SELLAVIA_UPDATE_URL", url);
            Assert.Equal(UpdateState.Searching, updateMan.SearchUpdate(data).Status);
            // If no result arrives within 30 seconds, the await fails with a TimeoutException
            // instead of hanging.
            return completed.Task.WaitAsync(TimeSpan.FromSeconds(30));
        }

        [Fact]
        public async Task NewerVersionListed_IsAvailableWithItsLink()
        {
            var updateMan = new UpdateManager();
            int progress = -1;
            updateMan.ProgressChanged += percent => progress = percent;

            IUpdateResult result = await Search(updateMan, ListFile(List), Data("demoapp", new Version(1, 0, 0, 0)));

            Assert.Equal(UpdateState.Available, result.Status);
            Assert.Equal("1.1.0.0", result.Version);
            Assert.Equal("http://127.0.0.1:8000/DemoApp-1.1.zip", result.UpdateLink);
            // The last progress report for the finished download should be 100.
            Assert.Equal(100, progress);
        }

        [Theory]
        [InlineData("DemoApp")]
        [InlineData("OtherApp")]
        public async Task SameVersionOrNotListed_IsUpToDate(string name)
        {
            IUpdateResult result = await Search(new UpdateManager(), ListFile(List), Data(name, new Version(1, 1)));

            Assert.Equal(UpdateState.UpToDate, result.Status);
        }

        [Fact]
        public void NoUpdateService_IsServerErrorAtOnce()
        {
            var updateMan = new UpdateManager();
            // An unset URL returns before any WebClient is created, so the event must never fire.
            updateMan.SearchCompleted += result => Assert.Fail("no search runs");
            Environment.SetEnvironmentVariable("SELLAVIA_UPDATE_URL", null);

            Assert.Equal(UpdateState.ServerError, updateMan.SearchUpdate(Data("DemoApp", new Version(1, 0))).Status);
        }

        [Fact]
        public async Task ClosedPortOrUnreadableList_IsServerError()
        {
            // Binding to port 0 and stopping at once yields a free loopback port that nothing
            // listens on.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // The second URL points to truncated XML: the download succeeds, but parsing throws,
            // and ReadUpdateList turns that into ServerError.
            foreach (string url in new[] { "http://127.0.0.1:" + port + "/updates.xml", ListFile("<updates><program name=\"DemoApp\"") })
            {
                IUpdateResult result = await Search(new UpdateManager(), url, Data("DemoApp", new Version(1, 0)));
                Assert.Equal(UpdateState.ServerError, result.Status);
            }
        }

        [Fact]
        public async Task CancelUpdateSearch_WhileServiceIsSilent_IsSearchCanceled()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var updateMan = new UpdateManager();
                Task<IUpdateResult> search = Search(updateMan, "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/updates.xml", Data("DemoApp", new Version(1, 0)));
                // The connection is accepted but never answered, which keeps the download pending
                // until CancelUpdateSearch cancels it.
                using (TcpClient silent = await listener.AcceptTcpClientAsync())
                {
                    updateMan.CancelUpdateSearch();
                    Assert.Equal(UpdateState.SearchCanceled, (await search).Status);
                }
            }
            finally
            {
                // Stopped in finally so the port is released even when an assertion fails.
                listener.Stop();
            }
        }
    }
}
