/*
 * Resolves host names to IP addresses through a Java class over Unity's Android bridge, built once
 * as a lazy singleton. init hands the account ID and HttpHelper's three hosts, comma-joined, to
 * the Java side. getIpByHost asks the Java resolver up to twice and returns the host name itself
 * when both answers are null or blank.
 */
using UnityEngine;

public class HttpDnsUtil {

    private static HttpDnsUtil instance;

    private static string accountID = "YOUR_HTTPDNS_ACCOUNT_ID";

    private AndroidJavaClass httpDns;

    public static HttpDnsUtil GetInstance() {
        if (instance == null) {
            instance =  (HttpDnsUtil)System.Activator.CreateInstance(typeof(HttpDnsUtil), true);
            // init must run before any lookup because getIpByHost uses the httpDns handle it
            // creates.
            instance.init();
        }
        return instance;
    }

    private void init() {
        this.httpDns = new AndroidJavaClass("com.dortaria.square.HttpDnsUtil");
        httpDns.CallStatic("init", new AndroidJavaObject("java.lang.String", accountID),
            new AndroidJavaObject("java.lang.String", HttpHelper.baseHost + "," + HttpHelper.baseNoticeHost + "," + HttpHelper.baseDownLoadHost));
    }


    public string getIpByHost(string host) {
        System.DateTime beforDT = System.DateTime.Now;
        string ip = httpDns.CallStatic<string>("getIpByHost", host, accountID);
        System.DateTime afterDT = System.DateTime.Now;
        // A whitespace-only answer counts as a failure and triggers the second attempt.
        if (ip != null && !"".Equals(ip.Trim())) {
            System.TimeSpan ts = afterDT.Subtract(beforDT);
            return ip;
        } else {
            // 重新获取一次ip
            beforDT = System.DateTime.Now;
            ip = httpDns.CallStatic<string>("getIpByHost", host, accountID);
            afterDT = System.DateTime.Now;
            if (ip != null && !"".Equals(ip.Trim())) {
                System.TimeSpan ts1 = afterDT.Subtract(beforDT);
                return ip;
            } else {
                // 解析失败返回原先域名
                return host;
            }
        }

    }

}
