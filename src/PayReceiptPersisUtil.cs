/*
 * Keeps purchase receipts as JSON files, each named by its transaction ID, in a folder under
 * persistentDataPath so that unverified payments can be sent again. SaveReceipt writes or replaces
 * a file. The coroutine CheckReceipt loads each file, posts it to pay/verify through HttpHelper
 * and, when the server reports success, refreshes and calls DeleteReceipt. Files whose response is
 * missing or unsuccessful stay in place for the next check.
 */
using System.IO;
using System.Collections;
using LitJson;
using UnityEngine;

public class PayReceiptPersisUtil {

    /// <summary>
    /// Read once, when the class is first used.
    /// </summary>
    public static string receiptURL = Application.persistentDataPath + "/ReceiptFile";

    /// <summary>
    /// A missing folder or file returns silently, so repeated deletes do no harm.
    /// </summary>
    public static void DeleteReceipt(string receiptID) {
        if (!Directory.Exists(receiptURL)) {
            return;
        }
        string _file = string.Format("{0}/{1}", receiptURL, receiptID);
        if (!File.Exists(_file)) {
            return;
        }
        File.Delete(_file);
    }

    public static IEnumerator CheckReceipt() {
        if (!Directory.Exists(receiptURL)) {
            yield return null;
        } else {
            string[] _files = Directory.GetFiles(receiptURL);
            if (_files != null) {
                foreach (string file in _files) {
                    string receiptFile = string.Format("{0}/{1}", receiptURL, Path.GetFileName(file));
                    receiptFile = "file://" + receiptFile;
                    WWW www = new WWW(receiptFile);
                    yield return www;
                    string _result = www.text;
                    PayReceipt payRece = JsonMapper.ToObject<PayReceipt>(_result);

                    // 补单
                    Singleton<HttpHelper>.Instance.requestVerifyPay(payRece, (request, response) => {
                        if (response != null) {
                            Debug.Log("pay result:" + response.DataAsText);
                            PayResult result = JsonMapper.ToObject<PayResult>(response.DataAsText);
                            if (result.success) {
                                RefreshInfo.refresh();
                                // The file name comes from TransactionID in SaveReceipt, so this
                                // removes the same file.
                                DeleteReceipt(payRece.TransactionID);
                            }
                        }
                    });
                }
            }
        }
    }

    public static void SaveReceipt(PayReceipt request) {
        if (!Directory.Exists(receiptURL)) {
            Directory.CreateDirectory(receiptURL);
        }
        string _name = request.TransactionID;
        string _file = string.Format("{0}/{1}", receiptURL, _name);
        StreamWriter _sw;
        FileInfo _fi = new FileInfo(_file);
        // An existing file is deleted, recreated empty and reopened for appending, so its old
        // content is replaced either way.
        if (!_fi.Exists) {
            _sw = _fi.CreateText();
        } else {
            _fi.Delete();
            _fi.CreateText().Close();
            _sw = _fi.AppendText();
        }
        Debug.Log("Apple Transaction Receipt save address is :" + _file);
        string result = JsonMapper.ToJson(request);
        _sw.Write(result);
        _sw.Close();
        _sw.Dispose();
    }

}
