using System;
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;
using Crestron.SimplSharp.WebScripting;
using Newtonsoft.Json;
using System.Text;

/// <summary>
/// Authentication Controller Web Api Base Handler
/// </summary>

namespace WelvoLio {
	/// <summary>
	/// Sign-in endpoint. It reads a JSON body with Username and Password and replies with an access
	/// token.
	/// </summary>
	internal class AuthApiBaseHandler : BaseCoreRequestHandler {
		private string _rootPath;

		public AuthApiBaseHandler(string cwsPath, string cwsHint, Controller controller)
			: base(cwsPath, cwsHint, controller) {
			_rootPath = cwsPath;
		}

		protected override void Get() {
			HandleFail("Get not supported for this endpoint ");
		}

		protected override void Post() {
			// A request without route data gets no reply body at all.
			if (Request.RouteData != null) {
				try {

					var inputString = string.Empty;

					// This allows one to get the body within the POST
					using (Stream stream = Request.InputStream) {
						using (StreamReader reader = new StreamReader(stream, Encoding.UTF8)) {
							// The whole body is read as UTF-8 before parsing. The using blocks
							// dispose the request stream afterwards.
							inputString = reader.ReadToEnd();
						}
					}

					// Attempt to deserialize json to data model, listen for exception
					var deserialized = JsonConvert.DeserializeObject<AuthenticationViewModel>(inputString)
						?? throw new JsonSerializationException("The body holds no sign-in data.");

					bool authenticated = Auth.TokenHandler.Authenticate(deserialized.Username, deserialized.Password);

					if (authenticated) {
						// A token is created only after the credentials pass, and only its Value
						// goes into the reply.
						var token = Auth.TokenHandler.CreateToken();
						Response.Write(JsonConvert.SerializeObject(new JsendResponse { Status = Apistatus.success, Data = new {token = token.Value} }, Formatting.Indented), true);
					}
					else {
                        // Rejected credentials still reply with status success, so clients must
                        // check Data for the message.
                        Response.Write(JsonConvert.SerializeObject(new JsendResponse { Status = Apistatus.success, Data = new { msg = "Credentials are not valid." } }, Formatting.Indented), true);
                    }
				}
				catch (JsonSerializationException ex) {
					// Only JSON the serializer rejects, or an empty body, ends up here, as a fail
					// envelope with the exception text.
					HandleFail(string.Format("Error in Data Submitted : {0}", ex));
				}
				catch (Exception e) {
					HandleError(200, "error Processing Request", e.Message);
				}
			}
		}

		// Returns Fail per spec : https://github.com/omniti-labs/jsend#failure-response
		protected void HandleFail(string customMessage) {
			// Clearing first drops any partial output and headers, so the reply holds only the
			// fail envelope.
			Response.Clear();
			Response.ClearHeaders();
			Response.StatusCode = 200;

			Response.Write(JsonConvert.SerializeObject(new JsendErrorResponse { Status = Apistatus.fail, Message = customMessage }, Formatting.Indented), true);
		}

		// Returns Error per spec : https://github.com/omniti-labs/jsend#error-response
		protected void HandleApiError(int statusCode, string status, string errorMessage) {
			Response.Clear();
			Response.ClearHeaders();
			Response.StatusCode = statusCode;
			Response.StatusDescription = status;

			Response.Write(JsonConvert.SerializeObject(new JsendErrorResponse { Status = Apistatus.error, Message = errorMessage }, Formatting.Indented), true);
		}
	}


	class AuthenticationViewModel {
		public string Username { get; set; }
		public string Password { get; set; }
	}
}
