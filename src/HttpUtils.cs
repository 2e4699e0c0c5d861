/*
 * Coroutine helper that sends an HTTP GET through Unity's WWW and reports the outcome to a
 * callback as a numeric state and a text payload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HttpUtils
{
    public delegate void httpCallBack(int state,string data);

    public static IEnumerator GET(string url,Dictionary<string,string> get, httpCallBack callback) {

        string para;
        // Pairs are appended as given, in enumeration order: {a:1, b:2} becomes "?a=1&b=2"; a null
        // or empty dictionary adds nothing.
        if (get != null && get.Count > 0) {
            bool first = true;
            para = "?";
            foreach (var item in get) {
                if (first)
                {
                    first = false;
                }
                else {
                    para += "&";
                }
                para += item.Key + "=" + item.Value;
            }
        }
        else {
            para = "";
        }

        var www = new WWW(url+ para);
        yield return www;
        // State 0 carries the error text; state 1 carries the response body.
        if (www.error != null)
        {
            Debug.LogError("httpError :" + www.error);
            callback(0, www.error);
        }
        else
        {
            callback(1, www.text);
        }
    }
}
