/*
 * Reads the current time from the Date header of an HTTP response to url and falls back to the
 * device clock when the request fails. GetInternetTimeSafe runs the request as a coroutine on a
 * MonoBehaviour the caller supplies. Both GetInternetTimeFast overloads spin until the request
 * finishes, which blocks the calling thread. CheckInternetConnection and its callback variant
 * probe the same url synchronously and report whether a 2xx status came back. DateTimeToSeconds
 * turns a time into a count of whole seconds.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Networking;
using System.Globalization;

namespace Pet
{
	public class InternetTime : MonoBehaviour
    {
        /// <summary>
        /// The address whose Date header gives the time; the host points it at this machine.
        /// </summary>
        public static string url = "http://www.google.com";

        /// <summary>
        /// The coroutine belongs to instance, so it stops if that object is destroyed or its
        /// GameObject is deactivated; otherwise callback receives the time once.
        /// </summary>
        public static void GetInternetTimeSafe(MonoBehaviour instance, Action<DateTime> callback)
        {
            instance.StartCoroutine(SetRequest(callback));
        }

        static IEnumerator SetRequest(Action<DateTime> callback)
        {
            using UnityWebRequest www = new UnityWebRequest(url);
            www.downloadHandler = new DownloadHandlerBuffer();

            yield return www.Send();
            DateTime dt;


            if (www.isError)
            {
                // On a network error the local clock stands in, so the callback still receives a
                // value.
                dt = DateTime.Now;
                Debug.Log(www.error);
            }
            else
            {
                // The header uses RFC 1123 style: abbreviated day and month, 24-hour time and a
                // literal GMT. AssumeUniversal reads it as UTC and, without AdjustToUniversal,
                // returns it converted to local time, the same kind as the DateTime.Now fallback.
                dt = DateTime.ParseExact(www.GetResponseHeader("date"), "ddd, dd MMM yyyy HH:mm:ss 'GMT'", CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal);
            }

            if (callback != null)
            {
                callback(dt);
            }
        }


        public static DateTime GetInternetTimeFast()
        {
            try
            {
                using UnityWebRequest www = new UnityWebRequest(url);
                www.downloadHandler = new DownloadHandlerBuffer();

                // Blocks until the answer, or the failure, is in.
                www.Send();
                while (!www.isDone) { }

                if (www.isError)
                {
                    Debug.Log(www.error);
                }
                else
                {
                    Debug.Log(1);
                    return DateTime.ParseExact(www.GetResponseHeader("date"), "ddd, dd MMM yyyy HH:mm:ss 'GMT'", CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal);
                }
            }

            catch (Exception e)
            {
                Debug.Log("Message: " + e.Message);
            }

            // This line is reached after an error response or any exception, so the caller gets
            // the device clock instead.
            return DateTime.Now;
        }

        public static void GetInternetTimeFast(Action<DateTime> callback)
        {
            DateTime dt = DateTime.Now;

            try
            {
                WWWForm form = new WWWForm();

                // Passing a form to WWW makes this request a POST with an empty form.
                WWW www = new WWW(url, form);
                while (!www.isDone) { }
                if (www.error != null)
                {
                    print(www.error);
                }
                else
                {
                    print(www.text);
                    dt = DateTime.ParseExact(www.responseHeaders["date"], "ddd, dd MMM yyyy HH:mm:ss 'GMT'", CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal);
                }

                // The callback runs on success and on an error response, but not when an exception
                // is thrown, because the catch skips it.
                if (callback != null)
                {
                    callback(dt);
                }
            }

            catch (Exception e)
            {
                Debug.Log("Message: " + e.Message);
            }
        }


        /// <summary>
        /// Counts seconds since DateTime.MinValue.
        /// </summary>
        public static long DateTimeToSeconds(DateTime dateTime)
        {
            // Fractions are truncated, so 90.7 seconds after MinValue gives 90.
            return (long)dateTime.Subtract(DateTime.MinValue).TotalSeconds;
        }

        public static bool CheckInternetConnection()
        {
            System.Net.HttpWebRequest Request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);

            try
            {
                using (var response = (System.Net.HttpWebResponse)Request.GetResponse())
                {
                    // Codes 200 to 298 count as connected. Failing statuses make GetResponse
                    // throw, which lands in the catch and gives false.
                    if (((int)response.StatusCode < 299) && ((int)response.StatusCode >= 200))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

            return false;
        }

        public static bool CheckInternetConnectionCallback(Action callback)
        {
            System.Net.HttpWebRequest Request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);

            try
            {
                using (var response = (System.Net.HttpWebResponse)Request.GetResponse())
                {
                    if (((int)response.StatusCode < 299) && ((int)response.StatusCode >= 200))
                    {
                        // The callback runs only on a success status, and before true is returned.
                        if (callback != null)
                        {
                            callback();
                        }

                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

            return false;
        }
    }
}
