using System;
using System.Net;
using System.Text;
using System.IO;

using Raltafen.Quarofen.ExceptionManagement;

namespace Raltafen.Quarofen.WF.Engine
{
	public class ExterAdapter
	{
		public ExterAdapter()
		{
		}

		/// <summary>
		/// 对脚本文件作POST操作
		/// </summary>
		/// <param name="url"></param>
		/// <param name="pdata"></param>
		public static void CallAspxPin(String url, String pdata)
		{
			//实例化URL访问类
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method="POST";//设置提交方式
			string postData = pdata;
			// Encoding.Default is the system ANSI code page, so non-ASCII form values are sent in
			// whatever code page the server machine uses.
			byte[] postBytes = Encoding.Default.GetBytes(postData);
			request.ContentType = "application/x-www-form-urlencoded";//'设置ContentType
			request.ContentLength = postBytes.Length;

			// Errors while sending are swallowed, and the page's reply is not read, so the caller
			// gets no sign of failure or of the reply.
			try
			{
				Stream requestStream = request.GetRequestStream();//实例化流对象
				requestStream.Write(postBytes,0,postBytes.Length); //写入参数
				requestStream.Close();//关闭流
				request.GetResponse().Close();//请求在取响应时才发出
			}
			catch
			{
			}
		}

		public static void CallWServicePin()
		{
		}
	}
}
