/*
 * Handles a file upload route. GET only returns a fixed JSend success message, while POST hands
 * the whole request to FileManager.SaveFile and reports the outcome. The request's content type,
 * encoding name and length are printed to the console before saving, and printed again with the
 * exception message if saving throws.
 */
using Crestron.SimplSharp;
using Crestron.SimplSharp.WebScripting;

using static WelvoLio.DorriDex;

using Newtonsoft.Json;
using System;

namespace WelvoLio.API;
internal class FileUploadApiHandler : BaseCoreRequestHandler
{
    public FileUploadApiHandler(string cwspath, string cwshelp, Controller controller, AuthenticationPolicy authenticationPolicy = null) : base(cwspath, cwshelp, controller, authenticationPolicy)
    {
    }

    protected override void Get()
    {
        Response.StatusCode = 200;
        Response.ContentType = "application/json";

        var jsonResponse = JsonConvert.SerializeObject(
            new JsendResponse()
            {
                Status = Apistatus.success,
                Data = "File upload GET method"
            }, Formatting.Indented);

        Response.Write(jsonResponse, true);
    }

    protected override void Post()
    {
        CrestronConsole.PrintLine(Request.ContentType);
        CrestronConsole.PrintLine(Request.ContentEncoding.EncodingName);
        CrestronConsole.PrintLine(Request.ContentLength.ToString());

        string resultMessage;
        Apistatus status;

        // Every exception from saving is caught here, so the outcome shows only in the JSend
        // status field (success or error). The HTTP status is 200 either way.
        try
        {
            FileManager.SaveFile(Request);
            resultMessage = "File successfully uploaded.";
            status = Apistatus.success;

        }
        catch (Exception e)
        {
            CrestronConsole.PrintLine(Request.ContentType);
            CrestronConsole.PrintLine(Request.ContentEncoding.EncodingName);
            CrestronConsole.PrintLine(Request.ContentLength.ToString());
            CrestronConsole.PrintLine(e.Message);
            resultMessage = "Cannot upload the file.";
            status = Apistatus.error;
        }

        Response.StatusCode = 200;
        Response.ContentType = "application/json";

        var jsonResponse = JsonConvert.SerializeObject(
           new JsendResponse()
           {
               Status = status,
               Data = resultMessage,
           }, Formatting.Indented);

        Response.Write(jsonResponse, true);


    }
}
