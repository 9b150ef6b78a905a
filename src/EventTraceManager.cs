/*
 * Sends analytics events over HTTP. OnInit builds a header with the device ID and posts a login
 * event, marked as a new user on the first launch. Each call to the public Uploading queues one
 * event and posts at once. The body is a JSON array holding the header object and then the event
 * array. The post runs as a coroutine on BDLauncher.
 */
using BDFramework;
using BDFramework.Mgr;
using BDFramework.Sql;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;


    public class EventTraceManager : ManagerBase<EventTraceManager, ADAttribute>
    {
        EventTrace eventTrace;

        List<OtherEvent> list;

        /// <summary>
        /// is_new stays 1 for every later event in the same session once it is set.
        /// </summary>
        public void OnInit()
        {
            list = new List<OtherEvent>();

            eventTrace = new EventTrace() { uid = DataManager.Data.ID };

            if (DataManager.Data.openGameNum == 1)
            {
                eventTrace.is_new = 1;
                Uploading("login", "NewUser");
            }
            else
            {
                Uploading("login");
            }

            BDebug.Log("埋点初始化");
        }

        public void Uploading(string name, object data = null)
        {
            OtherEvent e = new OtherEvent() { type = name, data = new OtherEvent.Data(data) };
            list.Add(e);

            Uploading();
        }

        void Uploading()
        {
            // The header timestamp is refreshed on every send.
            eventTrace.t = Tools.Unix();
            string headerJson = JsonMapper.ToJson(eventTrace);
            string eventsJson = JsonMapper.ToJson(list);
            // Example: one login event gives
            // [{"uid":"…","game_id":3,…},[{"type":"login","data":{"msg":"NewUser"}}]].
            var data = $"[{headerJson},{eventsJson}]";

            BDLauncher.Inst.StartCoroutine(IPost(data));
            // Clearing is safe here because the events are already serialized into data, which the
            // coroutine holds.
            list.Clear();
        }

        public void Trace()
        {
           
        }

        /// <summary>
        /// Replaces the upload handler with the raw bytes, so the JSON is sent as it is, not in the
        /// form-encoded body that UnityWebRequest.Post builds from a string; the bytes use the
        /// platform's default encoding.
        /// </summary>
        public IEnumerator IPost(string data)
        {
            // The collection server's address is a setting (EVENT_TRACE_URL); the default is the one here.
            string url = System.Environment.GetEnvironmentVariable("EVENT_TRACE_URL") ?? "http://203.0.113.10:7001/bury";
            byte[] bytes = Encoding.Default.GetBytes(data);

            using (UnityWebRequest webRequest = UnityWebRequest.Post(url, data))
            {
                webRequest.uploadHandler = new UploadHandlerRaw(bytes);
                webRequest.SetRequestHeader("content-type", "application/json");
                yield return webRequest.SendWebRequest();
                if (webRequest.isNetworkError || webRequest.isHttpError)
                {
                    BDebug.LogError("连接失败:" + webRequest.error + "\n" + webRequest.downloadHandler.text);
                }
                else
                {
                    BDebug.Log("上报成功:" + data);
                }
            }
        }

        /// <summary>
        /// Header fields; game_id, device and pf are fixed values, and uid and t are filled in at
        /// run time.
        /// </summary>
        class EventTrace
        {
            public string uid;
            public int game_id = 3;
            public int device = 1;
            public int is_new = 0;
            public string t;

            public int pf = 0;
        }

        /// <summary>
        /// The event payload is wrapped as data.msg in the JSON.
        /// </summary>
        class OtherEvent
        {
            public string type;
            public Data data;
            public class Data
            {
                public object msg;

                public Data(object msg)
                {
                    this.msg = msg;
                }
            }
        }

    }
