using TorteMex.Extend;
using TorteMex.Http;
using TorteMex.Model;
using TorteMex.Tools;
using System;
using System.Linq;

namespace TorteMex.Controllers
{
    /// <summary>
    /// 所有控制器的请求：按 PV.ServerIP 拼接地址，参数转义，经 GetTool 发出
    /// </summary>
    internal static class ServerApi
    {
        internal static ResultCLI Get(string action, string token, params (string Name, string Value)[] query)
        {
            string url = "http://" + PV.ServerIP + "/api/" + action
                + "?" + string.Join("&", query.Select(a => a.Name + "=" + Uri.EscapeDataString(a.Value ?? "")));
            return GetTool.GetResponse(url, token).ToObj<ResultCLI>();
        }
    }
}
