/*
 * Blocking message-box helpers: a notice that shows any object's ToString(), and a Yes/No
 * question.
 */
using System.Windows;

namespace TorteMex.Tools
{
    public class TsTool
    {
        public static void Ts(object message)
        {
            // A null message throws NullReferenceException here.
            MessageBox.Show(message.ToString(), "提示");
        }

        /// <summary>
        /// Yes放回true
        /// </summary>
        /// <param name="question"></param>
        /// <returns></returns>
        public static bool TsQuestion(string question)
        {
            return MessageBox.Show(question, "问题", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
    }
}
