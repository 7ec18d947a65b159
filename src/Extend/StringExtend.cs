using Newtonsoft.Json;
using System.Text.RegularExpressions;

namespace TorteMex.Extend
{
    public static class StringExtend
    {
        /// <summary>
        /// 非空且不全是空白
        /// </summary>
        public static bool IsValidString(this string str)
        {
            return !string.IsNullOrWhiteSpace(str);
        }

        /// <summary>
        /// 全是数字
        /// </summary>
        public static bool IsNumber(this string str)
        {
            return str != null && Regex.IsMatch(str, @"^[0-9]+\z");
        }

        /// <summary>
        /// 全小写字母、全数字，或小写字母和数字组合
        /// </summary>
        public static bool IsLetterOrNumber(this string str)
        {
            return str != null && Regex.IsMatch(str, @"^[a-z0-9]+\z");
        }

        public static T ToDeserializeObject<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static T ToObj<T>(this string json)
        {
            return json.ToDeserializeObject<T>();
        }
    }
}
