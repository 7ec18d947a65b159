using Newtonsoft.Json;

namespace TorteMex.Model
{
    /// <summary>
    /// 服务器返回结果。code 为 200 表示成功；value 是消息、令牌、关于文本或列表。
    /// </summary>
    public class ResultCLI
    {
        public int code { get; set; }
        public object value { get; set; }

        public static ResultCLI Error(string message)
        {
            return new ResultCLI { code = 500, value = message };
        }

        /// <summary>
        /// The text of the value: a string as it is, anything else (a list) as its JSON.
        /// </summary>
        public string ResultValue()
        {
            if (value == null || value is string)
            {
                return (string)value;
            }
            return JsonConvert.SerializeObject(value);
        }
    }
}
