/*
 * Each test gets its own HTTP listener on a free loopback port, found by binding a TcpListener to
 * port 0, reading the chosen port and releasing it. WWW_BASE_URL points the game at that address
 * until Dispose stops the listener and clears the variable. The tests send messages to MenuScript
 * and read its statics, PlayerPrefs, Game.log and Game.output.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// Store region, install registration and pause, with the services' stand-in started here on loopback.
public class ServiceTests : IDisposable {
	private HttpListener services;
	private string address;

	public ServiceTests() {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		// The listener takes the address with the trailing slash that HttpListener prefixes need,
		// while the variable takes it bare.
		services = Services.Start(address + "/");
		Environment.SetEnvironmentVariable("WWW_BASE_URL", address);
	}

	public void Dispose() {
		services.Stop();
		Environment.SetEnvironmentVariable("WWW_BASE_URL", null);
	}

	static int Store(string position) {
		// The 2 s wait gives the reply time to arrive before store is read.
		Game.Run("location " + position, "send MenuScript getGeographicalCoordinates", "wait 2");
		return MenuScript.store;
	}

	[Fact]
	public void StoreRegionFollowsTheDevicesCountry() {
		Game.Launch();
		Game.Run("send MenuScript getGeographicalCoordinates");
		// Before any location is set, store is 2.
		Assert.Equal(2, MenuScript.store);
		// The three coordinates map to stores 0, 1 and 2, and the country code found is saved
		// under playerPrefsKey.
		Assert.Equal(0, Store("40.7 -74.0"));
		Assert.Equal("US", PlayerPrefs.GetString("playerPrefsKey", ""));
		Assert.Contains("country:US", Game.log.ToString());
		Assert.Equal(1, Store("48.85 2.35"));
		Assert.Equal(2, Store("-15.8 -47.9"));
		Assert.Equal("BR", PlayerPrefs.GetString("playerPrefsKey", ""));
		// No country there: the store stays.
		MenuScript.store = 1;
		Assert.Equal(1, Store("0 0"));
	}

	[Fact]
	public void InstallIsRegisteredUntilTheServiceAnswersOk() {
		Game.Launch();
		MenuScript.store = 0;
		// Port 1 on loopback takes no connection, so registration fails, an error is logged and
		// instprice stays unset.
		Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:1");
		Program.Start();
		Assert.Contains("eror:", Game.log.ToString());
		Assert.Equal(-1, PlayerPrefs.GetInt("instprice", -1));
		Environment.SetEnvironmentVariable("WWW_BASE_URL", address);
		Program.Start();
		Assert.Contains("registration: product Petanque, store 0, price 99, device ", Game.output.ToString());
		Assert.Equal(0, PlayerPrefs.GetInt("instprice", -1));
		Game.output.GetStringBuilder().Clear();
		// Once instprice is saved, a further start sends no registration.
		Program.Start();
		Assert.DoesNotContain("registration:", Game.output.ToString());
	}

	[Fact]
	public void PauseResetsTheInterstitialCounter() {
		Game.Launch();
		MenuScript.niad = 3;
		// Pausing sets niad from 3 to 0.
		Game.Run("send MenuScript OnApplicationPause true");
		Assert.Equal(0, MenuScript.niad);
		Assert.Contains("pause:True", Game.log.ToString());
	}
}
