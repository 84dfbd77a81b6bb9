// Stand-in of the platform's account service that LegoAPI (game/LegoAPI.cs) talks to:
// sign-in state, saves by key and a currency balance, all in memory. Not a rebuild of that service.
// Start it beside the game: dotnet run --project stubs/AccountService -- --port 8085 --signed-in --balance 100
// (the port is the one of facades.legoAPI.serviceUrl; without --signed-in no one is signed in).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public class AccountServer
{
	private readonly HttpListener listener = new HttpListener();
	private readonly Dictionary<string, string> saves = new Dictionary<string, string>();
	private readonly string baseUrl;
	private readonly bool signedIn;
	private int balance;

	public AccountServer(int port, bool signedIn, int balance = 0)
	{
		baseUrl = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(baseUrl);
		this.signedIn = signedIn;
		this.balance = balance;
	}

	public void Start()
	{
		listener.Start();
		new Thread(serve) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	private void serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			answer(context);
		}
	}

	private void answer(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		string call = request.Url.AbsolutePath.Trim('/');
		string key = request.QueryString["key"];
		int status = 200;
		string body = null;
		try
		{
			if (!signedIn && call != "checkLogIn" && call != "loginUrl")
			{
				status = 401;
				body = "not signed in";
			}
			else switch (call)
			{
			case "checkLogIn": body = signedIn ? "true" : "false"; break;
			// The platform's login page; the stand-in has none.
			case "loginUrl": body = baseUrl + "login"; break;
			case "save":
				saves[key] = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
				body = "saved";
				break;
			case "load":
				if (!saves.TryGetValue(key, out body)) { status = 404; body = "nothing saved"; }
				break;
			case "balance": break;
			case "deposit": balance += int.Parse(request.QueryString["amount"]); break;
			case "withdraw":
				int amount = int.Parse(request.QueryString["amount"]);
				if (amount > balance) { status = 409; body = "insufficient balance"; }
				else balance -= amount;
				break;
			default: status = 404; body = "unknown call"; break;
			}
		}
		catch (Exception e)
		{
			status = 400;
			body = e.Message;
		}

		// balance, deposit and withdraw answer the balance.
		if (body == null) body = balance.ToString();
		Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + status);
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.StatusCode = status;
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	public static void Main(string[] args)
	{
		int port = 8085;
		bool signedIn = false;
		int balance = 0;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--port") port = int.Parse(args[++i]);
			else if (args[i] == "--signed-in") signedIn = true;
			else if (args[i] == "--balance") balance = int.Parse(args[++i]);
		}

		new AccountServer(port, signedIn, balance).Start();
		Console.WriteLine("Account service on http://127.0.0.1:" + port + "/ (signed in: " + signedIn + ", balance " + balance + "); Ctrl+C stops it");
		Thread.Sleep(Timeout.Infinite);
	}
}
