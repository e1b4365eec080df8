/*
 * Drives the upload listener on port 2999 by passing its absolute URL to Dx.Send, which then sends
 * the token in X-LC-Authorization instead of the API's header. The listener starts in the
 * background, so every test first waits in Preflight until it answers. A POST with a valid sign-in
 * token saves its body as a file in FileManager.UploadDirectory; without one the answer is 401 and
 * nothing is saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using WelvoLio;
using Xunit;

namespace Tests.DorriDexJobs
{
    /// <summary>
    /// C2: the upload listener on port 2999.
    /// </summary>
    public class UploadListenerTests
    {
        private const string Url = "http://127.0.0.1:2999/";

        /// <summary>
        /// DorriDex starts the listener on a pool thread from its type initializer: waits until it answers a preflight.
        /// </summary>
        private static HttpResponseMessage Preflight()
        {
            // Reading ProductsCount runs the type initializer that starts the listener.
            _ = DorriDex.ProductsCount;
            HttpResponseMessage response = null;
            Assert.True(Dx.Eventually(() =>
            {
                // A refused connection throws HttpRequestException and counts as not ready;
                // Eventually retries every 100 ms for up to 5 s.
                try { response = TestEnvironment.Http.Send(new HttpRequestMessage(HttpMethod.Options, Url)); return true; }
                catch (HttpRequestException) { return false; }
            }));
            return response;
        }

        [Fact]
        public void Preflight_is_answered_without_a_token()
        {
            using (var response = Preflight())
            {
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                // The allowed headers are joined because the header may come back as several
                // values.
                Assert.Contains("X-LC-Authorization", string.Join(",", response.Headers.GetValues("Access-Control-Allow-Headers")));
                // A leading BOM and line ends are trimmed before the body is compared.
                Assert.Equal("CORS Accepted.", response.Content.ReadAsStringAsync().Result.Trim('\uFEFF', '\r', '\n'));
            }
        }

        /// <summary>
        /// The name is taken from X-File-Name, from the filename in Content-Disposition, or from
        /// the filename query parameter; with none, a generated name is expected.
        /// </summary>
        [Theory]
        [InlineData("X-File-Name", "header.pkg", "", "header.pkg")]
        [InlineData("Content-Disposition", "attachment; filename=\"disposition.pkg\"", "", "disposition.pkg")]
        [InlineData(null, null, "?filename=query.pkg", "query.pkg")]
        [InlineData(null, null, "", null)]
        public void Post_with_a_token_saves_the_body_in_the_upload_folder(string header, string value, string query, string savedAs)
        {
            Preflight().Dispose();
            // A Guid in the body lets the saved file be found by its content, since its name may
            // be generated.
            var content = "upload " + Guid.NewGuid();

            var (code, body) = Dx.Send(HttpMethod.Post, null, content, Dx.Login(), header, value, Url + query);

            Assert.Equal(HttpStatusCode.OK, code);
            Assert.Equal("success", (string)body["status"]);
            // Single fails if no file, or more than one, holds this content.
            var saved = Directory.GetFiles(FileManager.UploadDirectory).Where(f => File.ReadAllText(f) == content).Select(Path.GetFileName).Single();
            if (savedAs != null)
                Assert.Equal(savedAs, saved);
            else
                Assert.Matches(@"^upload-\d{8}-\d{6}-\d{3}-[0-9a-f]{6}\.pkg$", saved);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("unknown-token")]
        public void Post_without_a_valid_token_is_refused_and_saves_nothing(string token)
        {
            Preflight().Dispose();
            var content = "refused " + Guid.NewGuid();

            var (code, _) = Dx.Send(HttpMethod.Post, null, content, token, "X-File-Name", "refused.pkg", Url);

            Assert.Equal(HttpStatusCode.Unauthorized, code);
            // The folder may not exist yet when nothing has been uploaded, so an empty list stands
            // in for its files.
            Assert.DoesNotContain(Directory.Exists(FileManager.UploadDirectory) ? Directory.GetFiles(FileManager.UploadDirectory) : new string[0],
                f => File.ReadAllText(f) == content);
        }
    }
}
