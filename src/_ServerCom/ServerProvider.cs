/*
 * Base for the singletons that talk to a game server over HTTP. ServerAddress is the server's base
 * URL, set in the inspector (or by the host); BuildAddress appends an API controller name to it.
 * Get and Put are coroutines that send one request, wait for the answer and log errorMessage with
 * the request's error when it fails. Both hand a successful request to onSuccess.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace _ServerCom
{
    public abstract class ServerProvider<T> : Singleton<T> where T : MonoBehaviour
    {
        public string ServerAddress = "http://127.0.0.1:5080";

        protected string BuildAddress(string controllerName)
        {
            return $"{ServerAddress.TrimEnd('/')}/{controllerName}";
        }

        protected IEnumerator Get(string address, string errorMessage, Action<UnityWebRequest> onSuccess)
        {
            using (var request = UnityWebRequest.Get(address))
            {
                yield return request.SendWebRequest();

                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.LogError($"{errorMessage}: {request.error}");
                    yield break;
                }

                onSuccess(request);
            }
        }

        protected IEnumerator Put(string address, string parameters, string json, string errorMessage, Action<UnityWebRequest> onSuccess)
        {
            using (var request = UnityWebRequest.Put(address + parameters, json))
            {
                request.SetRequestHeader("Content-Type", "application/json");
                yield return request.SendWebRequest();

                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.LogError($"{errorMessage}: {request.error}");
                    yield break;
                }

                onSuccess(request);
            }
        }
    }
}
