// Stand-in for the two outside web services that the menu calls, on the address given on the command line
// (for example http://127.0.0.1:8099/): the install registration, POST /AppService/job, and the reverse
// geocoding, GET /maps/api/geocode/xml?latlng=LAT,LONG, which finds the country in a small table of boxes.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public static class Services {
	// Country code, then latitude and longitude bounds.
	private static readonly object[][] countries = {
		new object[] { "US", 24.5, 49.4, -125.0, -66.9 },
		new object[] { "FR", 42.3, 51.1, -4.8, 8.2 },
		new object[] { "BR", -33.8, 5.3, -74.0, -34.8 },
	};

	public static void Main(string[] args) {
		Start(args[0]);
		Console.WriteLine("services on " + args[0]);
		Thread.Sleep(Timeout.Infinite);
	}

	public static HttpListener Start(string prefix) {
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		new Thread(delegate() {
			while (listener.IsListening) {
				HttpListenerContext context;
				try {
					context = listener.GetContext();
				} catch (Exception) {
					return;
				}
				Answer(context);
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	private static void Answer(HttpListenerContext context) {
		HttpListenerRequest request = context.Request;
		string body;
		string type = "application/json";
		if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/AppService/job") {
			NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
			Console.WriteLine("registration: product " + form["p"] + ", store " + form["s"] + ", price " + form["r"] + ", device " + form["dui"] + " " + form["dn"] + " " + form["dm"] + " " + form["se"]);
			bool complete = !string.IsNullOrEmpty(form["p"]) && !string.IsNullOrEmpty(form["dui"]) && !string.IsNullOrEmpty(form["r"]);
			body = "{\"webResult\":\"" + (complete ? "ok" : "missing fields") + "\"}";
		} else if (request.Url.AbsolutePath == "/maps/api/geocode/xml" && request.QueryString["latlng"] != null) {
			type = "application/xml";
			body = Geocode(request.QueryString["latlng"]);
		} else {
			context.Response.StatusCode = 404;
			body = "not found";
		}
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.ContentType = type;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	private static string Geocode(string latlng) {
		string[] parts = latlng.Split(',');
		double latitude = double.Parse(parts[0], CultureInfo.InvariantCulture);
		double longitude = double.Parse(parts[1], CultureInfo.InvariantCulture);
		foreach (object[] c in countries) {
			if (latitude >= (double)c[1] && latitude <= (double)c[2] && longitude >= (double)c[3] && longitude <= (double)c[4]) {
				// The real reverse geocoder answers with several results, each with a formatted
				// address and more components; here one result holds only the country, with the
				// code as both its long and short name.
				return "<GeocodeResponse><status>OK</status><result><address_component><long_name>" + c[0] + "</long_name><short_name>" + c[0]
					+ "</short_name><type>country</type><type>political</type></address_component></result></GeocodeResponse>";
			}
		}
		return "<GeocodeResponse><status>ZERO_RESULTS</status></GeocodeResponse>";
	}
}
