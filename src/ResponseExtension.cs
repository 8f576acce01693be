/*
 * Extension methods that write a 200 OK reply to an HttpListenerResponse from a string, a byte
 * array or a file.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Threading;

public static class ResponseExtension {
    public static void WriteString(this HttpListenerResponse response, string input, string type="text/plain")
    {
        response.StatusCode = (int)HttpStatusCode.OK;
        response.StatusDescription = "OK";

        // A null or empty string still sets 200 OK but writes no body, length or type. The length
        // is the UTF-8 byte count, so "é" counts as 2.
        if (!String.IsNullOrEmpty(input)) {
            byte[] buffer = Encoding.UTF8.GetBytes(input);
            response.ContentLength64 = buffer.Length;
            response.ContentType = type;
            response.OutputStream.Write(buffer, 0, buffer.Length);
        }
    }

    public static void WriteBytes(this HttpListenerResponse response, byte[] bytes)
    {
        response.StatusCode = (int)HttpStatusCode.OK;
        response.StatusDescription = "OK";
        // No content type is set for raw bytes.
        response.ContentLength64 = bytes.Length;
        response.OutputStream.Write(bytes, 0, bytes.Length);
    }

    public static void WriteFile(this HttpListenerResponse response, string path, string type="application/octet-stream", bool download=false)
    {
        // The file is opened before any status or header is set, so a missing file throws while
        // the response is still untouched.
        using (FileStream fs = File.OpenRead(path)) {
            response.StatusCode = (int)HttpStatusCode.OK;
            response.StatusDescription = "OK";
            response.ContentLength64 = fs.Length;
            response.ContentType = type;

            if (download) {
                response.AddHeader("Content-disposition", string.Format("attachment; filename={0}", Path.GetFileName(path)));
            }

            // Content-Length is already set from the file size. The file is then copied in 64 KiB
            // chunks, and Thread.Sleep(0) yields the thread's time slice before each write.
            byte[] buffer = new byte[64 * 1024];
            int read;
            while ((read = fs.Read(buffer, 0, buffer.Length)) > 0) {
                Thread.Sleep(0);
                response.OutputStream.Write(buffer, 0, read);
            }
        }
    }

}
