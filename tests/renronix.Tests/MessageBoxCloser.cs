using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace renronix.Tests
{
    /// <summary>
    /// 在测试线程上用 Windows Forms 定时器关闭服务弹出的消息框,并记下消息文本
    /// </summary>
    class MessageBoxCloser : IDisposable
    {
        public List<string> Messages = new List<string>();
        private Timer timer = new Timer();

        public MessageBoxCloser()
        {
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form form in new List<Form>(Application.OpenForms.Cast<Form>()))
                {
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        Messages.Add(text == null ? form.Text : (string)text.GetValue(form));
                        form.Close();
                    }
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
