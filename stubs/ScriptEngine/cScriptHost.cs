// Stand-in for the script host Raltafen.Quarofen.ScriptEngine, which can't be had (the original
// ran VBScript). Scripts here are JavaScript, run on the NuGet package Jint. A script sees its
// context as three globals: form (the form XML's elements, each by its name, as text),
// instanceId and userId. Its value is the value of its last statement.
using System;
using System.Xml;
using Jint;
using Jint.Native;

namespace Raltafen.Quarofen.ScriptEngine
{
    public struct struHostReturn
    {
        /// <summary>The type of the result: "string", "bool", "number" or "null".</summary>
        public string RtnType;
        public object RtnValue;
    }

    public class cScriptHost
    {
        public string ExtFormXML { get; set; }
        public int ExtInstanceID { get; set; }
        public string ExtUserID { get; set; }

        /// <summary>Runs a condition; its result is a bool.</summary>
        public struHostReturn ScriptRun(string script)
        {
            return Return(Run(script).AsBoolean());
        }

        /// <summary>Runs a rule that names users; a list comes back as "u1|u2".</summary>
        public struHostReturn RuleScriptRun(string script)
        {
            JsValue value = Run(script);
            if (value.IsArray())
            {
                return Return(string.Join("|", value.AsArray()));
            }
            return Return(value.IsNull() || value.IsUndefined() ? null : value.ToObject());
        }

        /// <summary>Works out an expression; with valueType "string" its value comes back as text.</summary>
        public struHostReturn ExpressionRun(string valueType, string valueExp)
        {
            JsValue value = Run(valueExp);
            if ("string".Equals(valueType, StringComparison.OrdinalIgnoreCase))
            {
                return Return(value.IsNull() || value.IsUndefined() ? "" : value.ToString());
            }
            return Return(value.IsNull() || value.IsUndefined() ? null : value.ToObject());
        }

        private JsValue Run(string script)
        {
            Engine engine = new Engine();
            engine.SetValue("form", FormFields());
            engine.SetValue("instanceId", ExtInstanceID);
            engine.SetValue("userId", ExtUserID ?? "");
            return engine.Evaluate(script);
        }

        private System.Collections.Generic.Dictionary<string, object> FormFields()
        {
            var fields = new System.Collections.Generic.Dictionary<string, object>();
            if (!string.IsNullOrEmpty(ExtFormXML))
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(ExtFormXML);
                foreach (XmlElement element in doc.DocumentElement.SelectNodes("//*"))
                {
                    if (!element.HasChildNodes || element.FirstChild is XmlText)
                    {
                        fields[element.Name] = element.InnerText;
                    }
                }
            }
            return fields;
        }

        private static struHostReturn Return(object value)
        {
            struHostReturn result = new struHostReturn();
            result.RtnValue = value is double && (double)value == Math.Floor((double)value) ? (object)Convert.ToInt64(value) : value;
            result.RtnType = value == null ? "null" : value is string ? "string" : value is bool ? "bool" : "number";
            return result;
        }
    }
}
