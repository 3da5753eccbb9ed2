// Stand-in for the game's online quick-match server (NOT the real server, which can't be had).
// Matchmaking and relay only: it simulates no game.
// Every message: byte 0 = whole length in bytes, byte 1 = message id (see MultiPlayerCommon.msg_ids).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class GameServer
{
	const byte PLAYER_EXIT = 0, QUICK_MATCH = 1, POSITION = 2, INPUT = 3, EXIT_MATCH = 4, PLAYER_JOINED = 6;
	const byte JOIN_MATCH = 7, PLAYER_NUMBER = 8, JOIN_REQUEST = 9, JOIN_RESPONSE = 10, APPLY_SPIKE = 11, FINAL_HIT = 12;

	class Client
	{
		public Socket sock;
		public Match match;
		public int slot;
		public int waitingFor; // player count of an unanswered mode-2 ("Both") request
	}

	class Match
	{
		public int playerCount, mode, value;
		public List<Client> players = new List<Client>();
		public List<Client> requesters = new List<Client>();
	}

	readonly object sync = new object();
	readonly Socket listener;
	readonly List<Match> matches = new List<Match>();
	readonly List<Client> clients = new List<Client>();
	readonly List<Client> waiting = new List<Client>(); // mode-2 requests with no open match yet, first asked first
	readonly int port;
	bool stopped;

	public GameServer(int port)
	{
		listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		listener.Bind(new IPEndPoint(IPAddress.Loopback, port));
		this.port = ((IPEndPoint)listener.LocalEndPoint).Port;
	}

	// The real bound port (valid right after construction, also when 0 was asked for).
	public int Port
	{
		get { return port; }
	}

	// Starts listening and returns at once; clients are served on background threads.
	public void Start()
	{
		listener.Listen(16);
		new Thread(AcceptLoop) { IsBackground = true }.Start();
	}

	// Closes the listener and all connections.
	public void Stop()
	{
		lock (sync)
		{
			stopped = true;
			try { listener.Close(); } catch (Exception) { }
			foreach (Client c in clients)
			{
				c.match = null;
				Kill(c.sock);
			}
			clients.Clear();
			matches.Clear();
			waiting.Clear();
		}
	}

	void AcceptLoop()
	{
		while (true)
		{
			Socket s;
			try { s = listener.Accept(); }
			catch (Exception) { return; }
			s.NoDelay = true;
			s.SendTimeout = 5000;
			Client c = new Client { sock = s };
			lock (sync)
			{
				if (stopped)
				{
					Kill(s);
					return;
				}
				clients.Add(c);
			}
			new Thread(() => ReadLoop(c)) { IsBackground = true }.Start();
		}
	}

	void ReadLoop(Client c)
	{
		byte[] buf = new byte[4096];
		int have = 0;
		try
		{
			while (true)
			{
				int n = c.sock.Receive(buf, have, buf.Length - have, SocketFlags.None);
				if (n <= 0)
					break;
				have += n;
				int pos = 0;
				while (pos < have && buf[pos] >= 2 && have - pos >= buf[pos])
				{
					int len = buf[pos];
					byte[] msg = new byte[len];
					Array.Copy(buf, pos, msg, 0, len);
					lock (sync)
					{
						Handle(c, msg);
					}
					pos += len;
				}
				if (pos < have && buf[pos] < 2)
					break; // broken stream: treated as an exit
				Array.Copy(buf, pos, buf, 0, have - pos);
				have -= pos;
			}
		}
		catch (Exception) { }
		lock (sync)
		{
			Leave(c);
			clients.Remove(c);
		}
		Kill(c.sock);
	}

	// Called with the lock held.
	void Handle(Client c, byte[] msg)
	{
		byte id = msg[1];
		Match m = c.match;
		if (m == null && id != QUICK_MATCH && id != EXIT_MATCH)
			return; // not in a match: only QUICK_MATCH counts, and EXIT_MATCH ends a wait
		switch (id)
		{
		case QUICK_MATCH:
			if (msg.Length >= 5)
				QuickMatch(c, msg[2], msg[3], msg[4]);
			break;
		case INPUT:
		case POSITION:
		case APPLY_SPIKE:
		case FINAL_HIT:
			SendOthers(m, c, msg);
			break;
		case JOIN_REQUEST:
			// Remember the requester only if someone was there to answer it.
			SendOthers(m, c, msg);
			if (m.players.Count > 1)
				m.requesters.Add(c);
			break;
		case JOIN_RESPONSE:
			// Leave() drops requesters that left; a player never gets its own response.
			Client asker = m.requesters.Find(r => r != c);
			if (asker != null)
			{
				m.requesters.Remove(asker);
				Send(asker, msg);
			}
			break;
		case EXIT_MATCH:
			Leave(c);
			break;
		}
	}

	// Mode 2 (any) joins an open match of either mode, or waits for a stock or timed request to open one.
	void QuickMatch(Client c, int playerCount, int mode, int value)
	{
		Leave(c);
		Match m = matches.Find(x => x.playerCount == playerCount && (x.mode == mode || mode == 2) && x.players.Count < x.playerCount);
		if (m == null && mode == 2)
		{
			c.waitingFor = playerCount;
			waiting.Add(c);
			return;
		}
		if (m == null)
		{
			m = new Match { playerCount = playerCount, mode = mode, value = value };
			matches.Add(m);
		}
		Join(c, m);
		foreach (Client w in waiting.FindAll(x => x.waitingFor == playerCount))
		{
			if (m.players.Count == m.playerCount)
				break;
			waiting.Remove(w);
			Join(w, m);
		}
	}

	void Join(Client c, Match m)
	{
		int slot = 1;
		while (m.players.Exists(p => p.slot == slot))
			slot++;
		c.slot = slot;
		c.match = m;
		m.players.Add(c);
		Send(c, new byte[] { 3, PLAYER_NUMBER, (byte)slot });
		Send(c, new byte[] { 5, JOIN_MATCH, (byte)m.playerCount, (byte)m.mode, (byte)m.value });
		SendOthers(m, c, new byte[] { 3, PLAYER_JOINED, (byte)slot });
	}

	// Ends the client's wait, or takes it out of its match (if any); the others get PLAYER_EXIT. Called with the lock held.
	void Leave(Client c)
	{
		waiting.Remove(c);
		Match m = c.match;
		if (m == null)
			return;
		c.match = null;
		m.players.Remove(c);
		m.requesters.RemoveAll(r => r == c);
		SendOthers(m, c, new byte[] { 3, PLAYER_EXIT, (byte)c.slot });
		if (m.players.Count == 0)
			matches.Remove(m);
	}

	void SendOthers(Match m, Client from, byte[] msg)
	{
		foreach (Client p in m.players)
		{
			if (p != from)
				Send(p, msg);
		}
	}

	// One Send call per message; a failed send shuts the socket so its reader cleans up.
	static void Send(Client c, byte[] msg)
	{
		try { c.sock.Send(msg); }
		catch (Exception) { Kill(c.sock); }
	}

	static void Kill(Socket s)
	{
		try { s.Shutdown(SocketShutdown.Both); } catch (Exception) { }
		try { s.Close(); } catch (Exception) { }
	}
}
