// Stand-in for the game's data server: answers the game's /data form posts and the /support page from a small XML data file.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

/// <summary>
/// Each /data request is a form POST whose "act" names the action; the reply is plain text in the
/// form the game parses. Members, promo codes, receipts and registered devices are kept in the data
/// file, which is saved whenever a request changes it. Serials are checked with the game's own
/// SharedCode.CreateSerial.
/// </summary>
public static class DataServer
{
	private const int MaxDevices = 5;

	private static HttpListener m_Listener;
	private static XmlDocument m_Data;
	private static string m_DataFile;
	private static readonly object m_Lock = new object();

	/// <summary>
	/// The address setting (SPACECOMMANDO_SERVER) the game posts to, without /data.
	/// </summary>
	public static string DefaultPrefix
	{
		get { return Environment.GetEnvironmentVariable("SPACECOMMANDO_SERVER") ?? "http://127.0.0.1:8642"; }
	}

	public static void Main(string[] args)
	{
		Start(DefaultPrefix, args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "data.xml"));
		Console.WriteLine("Data server listening on " + DefaultPrefix + " (data file " + m_DataFile + "); Ctrl+C stops it.");
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>
	/// Listens on the prefix (e.g. http://127.0.0.1:8642) and serves from the data file.
	/// </summary>
	public static void Start(string prefix, string dataFile)
	{
		m_DataFile = dataFile;
		m_Data = new XmlDocument();
		m_Data.Load(dataFile);

		m_Listener = new HttpListener();
		m_Listener.Prefixes.Add(prefix.TrimEnd('/') + "/");
		m_Listener.Start();

		HttpListener listener = m_Listener;
		Thread thread = new Thread(delegate()
		{
			while (listener.IsListening)
			{
				try
				{
					Answer(listener.GetContext());
				}
				catch (HttpListenerException)
				{
					// Stop closed the listener.
				}
				catch (ObjectDisposedException)
				{
				}
			}
		});
		thread.IsBackground = true;
		thread.Start();
	}

	public static void Stop()
	{
		if (m_Listener != null)
		{
			m_Listener.Close();
			m_Listener = null;
		}
	}

	private static void Answer(HttpListenerContext ctx)
	{
		string reply;
		string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');

		if (path.EndsWith("/data"))
		{
			string body;
			using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}

			lock (m_Lock)
			{
				try
				{
					reply = Data(HttpUtility.ParseQueryString(body));
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex);
					reply = "Error";
				}
			}
		}
		else if (path.EndsWith("/support"))
		{
			ctx.Response.ContentType = "text/html";
			reply = "<html><body>Support request received for install " + WebUtility.HtmlEncode(ctx.Request.QueryString["inid"]) + ".</body></html>";
		}
		else
		{
			ctx.Response.StatusCode = 404;
			reply = string.Empty;
		}

		byte[] bytes = Encoding.UTF8.GetBytes(reply);
		ctx.Response.ContentLength64 = bytes.Length;
		ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		ctx.Response.Close();
	}

	private static string Data(NameValueCollection f)
	{
		switch (f["act"])
		{
			case "SIUE":
				return SignIn(f);
			case "ValidatePromoCode":
				return ValidatePromoCode(f);
			case "ValidateReceipts":
				return ValidateReceipts(f);
			case "UploadLeaderboardScores":
				return UploadLeaderboardScores(f);
			case "UploadError":
				Console.WriteLine("Error from install " + f["inid"] + ": " + f["err"]);
				return "OK";
			case "UploadFPS":
				Console.WriteLine("FPS from install " + f["inid"] + ": " + f["scene"] + " " + f["fps"]);
				return "OK";
			case "CheckMemberDeviceID":
				XmlElement device = Find("Devices", "Device", "DeviceID", f["did"], "InstallID", f["inid"]);
				return device != null ? device.GetAttribute("IDMemberDevice") : "0";
			case "GetMemberDevices":
				return GetMemberDevices(f);
			case "RegisterDevice":
				return RegisterDevice(f);
			case "RestoreDevice":
				return RestoreDevice(f);
		}
		return "Error";
	}

	/// <summary>
	/// "message=id": the member's id when PE is the serial of TS + password + member name.
	/// </summary>
	private static string SignIn(NameValueCollection f)
	{
		XmlElement member = Find("Members", "Member", "Name", f["UID"]);

		if (member != null && SharedCode.CreateSerial(f["TS"] + member.GetAttribute("Password") + f["UID"]) == f["PE"])
			return "Signed in=" + member.GetAttribute("ID");

		return "The member name or password is incorrect.=0";
	}

	/// <summary>
	/// "id|sku|chk" once per code, chk being the serial of id + sku + operating system + vser.
	/// </summary>
	private static string ValidatePromoCode(NameValueCollection f)
	{
		if (SharedCode.CreateSerial(f["inid"] + ":" + f["gid"]) != f["sid"])
			return "Failed|The request could not be verified.";

		if (SharedCode.CreateSerial(f["vcode"]) != f["vser"])
			return "Error";

		XmlElement code = Find("PromoCodes", "PromoCode", "Code", f["vcode"]);

		if (code == null)
			return "Invalid";

		if (code.GetAttribute("Used") == "1")
			return "Used";

		code.SetAttribute("Used", "1");
		Save();

		string id = code.GetAttribute("ID");
		string sku = code.GetAttribute("Sku");
		return id + "|" + sku + "|" + SharedCode.CreateSerial(id + sku + f["dif"] + f["vser"]);
	}

	/// <summary>
	/// For each sent "sku|txn" record of an unused receipt, "sku|qty|txn"; the records are joined by
	/// "|!|" and followed by the serial of all before it; "failed" when none is valid.
	/// </summary>
	private static string ValidateReceipts(NameValueCollection f)
	{
		List<string> records = new List<string>();

		foreach (string record in (f["receipts"] ?? string.Empty).Split(new string[] { "|!|" }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] fields = record.Split('|');
			XmlElement receipt = fields.Length > 1 ? Find("Receipts", "Receipt", "Sku", fields[0], "Txn", fields[1]) : null;

			if (receipt != null && receipt.GetAttribute("Used") != "1")
			{
				receipt.SetAttribute("Used", "1");
				records.Add(fields[0] + "|" + receipt.GetAttribute("Qty") + "|" + fields[1]);
			}
		}

		if (records.Count == 0)
			return "failed";

		Save();
		string response = string.Join("|!|", records);
		return response + "|!|" + SharedCode.CreateSerial(response);
	}

	/// <summary>
	/// Adds each stat to the member's totals when ser is the serial of UID + the values in StatType order.
	/// </summary>
	private static string UploadLeaderboardScores(NameValueCollection f)
	{
		XmlElement member = Find("Members", "Member", "ID", f["UID"]);
		string[] stats = Enum.GetNames(typeof(SharedCode.LeaderBoardStats.StatType));

		string values = string.Empty;
		foreach (string stat in stats)
			values += f[stat];

		if (member == null || SharedCode.CreateSerial(f["UID"] + values) != f["ser"])
			return "Error";

		foreach (string stat in stats)
		{
			double total = ParseDouble(member.GetAttribute(stat)) + ParseDouble(f[stat]);
			member.SetAttribute(stat, total.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		Save();
		return "OK";
	}

	private static string GetMemberDevices(NameValueCollection f)
	{
		StringBuilder xml = new StringBuilder("<Devices>");

		foreach (XmlElement device in m_Data.DocumentElement["Devices"].GetElementsByTagName("Device"))
		{
			if (device.GetAttribute("IDMember") != f["UID"])
				continue;

			XmlElement item = m_Data.CreateElement("Device");
			foreach (string name in new string[] { "IDMemberDevice", "DeviceModel", "LastUpdate", "DeviceID", "InstallID" })
				item.SetAttribute(name, device.GetAttribute(name));
			item.SetAttribute("HasData", HasData(device) ? "true" : "false");
			xml.Append(item.OuterXml);
		}

		return xml.Append("</Devices>").ToString();
	}

	/// <summary>
	/// Registers this device (did, inid) with the member, or refreshes its save data when it is
	/// registered already; "OK", or a message.
	/// </summary>
	private static string RegisterDevice(NameValueCollection f)
	{
		if (Find("Members", "Member", "ID", f["UID"]) == null)
			return "The member account was not found.";

		XmlElement devices = m_Data.DocumentElement["Devices"];
		XmlElement device = Find("Devices", "Device", "IDMember", f["UID"], "DeviceID", f["did"], "InstallID", f["inid"]);

		if (device == null)
		{
			int count = 0;
			int lastID = 0;
			foreach (XmlElement other in devices.GetElementsByTagName("Device"))
			{
				if (other.GetAttribute("IDMember") == f["UID"])
					count++;
				lastID = Math.Max(lastID, int.Parse(other.GetAttribute("IDMemberDevice")));
			}

			if (count >= MaxDevices)
				return "The maximum of " + MaxDevices + " devices are already registered.";

			device = m_Data.CreateElement("Device");
			device.SetAttribute("IDMemberDevice", (lastID + 1).ToString());
			device.SetAttribute("IDMember", f["UID"]);
			device.SetAttribute("DeviceID", f["did"]);
			device.SetAttribute("InstallID", f["inid"]);
			devices.AppendChild(device);
		}

		device.SetAttribute("DeviceModel", f["model"]);
		device.SetAttribute("LastUpdate", DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
		device.SetAttribute("Data", f["data"]);
		Save();
		return "OK";
	}

	/// <summary>
	/// The save data the member's device uploaded, or a message.
	/// </summary>
	private static string RestoreDevice(NameValueCollection f)
	{
		XmlElement device = Find("Devices", "Device", "IDMemberDevice", f["IDMemberDevice"], "IDMember", f["UID"]);

		if (device == null || !HasData(device))
			return "No save data is stored for this device.";

		return device.GetAttribute("Data");
	}

	private static bool HasData(XmlElement device)
	{
		return device.GetAttribute("Data").Contains("<Pref ");
	}

	/// <summary>
	/// The first item of the list whose attributes have the given values (name, value pairs).
	/// </summary>
	private static XmlElement Find(string list, string item, params string[] attributes)
	{
		foreach (XmlElement element in m_Data.DocumentElement[list].GetElementsByTagName(item))
		{
			bool match = true;
			for (int i = 0; i < attributes.Length; i += 2)
				match &= element.GetAttribute(attributes[i]) == (attributes[i + 1] ?? string.Empty);

			if (match)
				return element;
		}
		return null;
	}

	private static double ParseDouble(string value)
	{
		double result;
		double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
		return result;
	}

	private static void Save()
	{
		m_Data.Save(m_DataFile);
	}
}
