/*
 * Runs the client side of online play over one TCP socket: it connects, sends small byte messages
 * (match exit, local input, join acknowledgement), and turns the received stream into messages
 * that change shared game state. MultiplayerReceiver splits the stream using each message's
 * leading length byte. It passes each message, minus that byte, to ParseMessage, which picks a
 * handler by the type byte. Most handlers set static flags on menu classes or change Globals and
 * player objects. Received input is queued by QueueForwardOnlineInput and released later by
 * ForwardOnlineInput when local frame timers catch up. CreateSocket must run before any send or
 * receive, because every method uses Globals.sock.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;

public class MultiPlayerCommon : MonoBehaviour 
{      
	//MESSAGE FORMAT
	//byte[3] -> global message header
	//byte[0] = message size total
	//byte[1] = message type (not used in this file but important anyway)
	//byte[2] = player number
	//byte[4:7] -> player specifiec message header
	//byte[3] = message type
	//remaining bytes -> payload
	//INPUT to server -> 12 bytes long, total
	//byte[0] = message size total
	//byte[1] = message type (not used in this file but important anyway)
	//byte[2] = player number
	//byte[3] = input type
	//byte[4:7] = float value (not used for all messages)
	//byte[8:11] = int frame count when the input was pressed
	public enum msg_ids
	{
		/// <summary>
		/// Each value is cast to one byte for the type field, so the numbers here must match what
		/// the server sends and expects.
		/// </summary>
		PLAYER_EXIT = 0,
		QUICK_MATCH = 1,
		POSITION = 2,
		INPUT = 3,
		EXIT_MATCH = 4,
		LOAD_PLAYER_SELECT = 5,
		PLAYER_JOINED = 6,
		JOIN_MATCH = 7,
		PLAYER_NUMBER = 8,
		JOIN_REQUEST = 9,
		JOIN_RESPONSE = 10,
		APPLY_SPIKE = 11,
		FINAL_HIT = 12
	}
	public enum match_modes
	{
		/// <summary>
		/// These values are read by their order from a single message byte: 0 is stock, 1 is timed;
		/// the handlers below act only on those two and leave arena settings unchanged for the
		/// others.
		/// </summary>
		MATCH_MODE_STOCK,
		MATCH_MODE_TIMED,
		MATCH_MODE_ANY,
		MATCH_MODE_EXIT
	}
	public enum input_ids
	{
		/// <summary>
		/// Sent as the input-type byte; on receive, the STAY variants go to QueueStubInputStay and
		/// the others to QueueStubInput.
		/// </summary>
		JUMP = 0,
		MOVE = 1,
		VERT = 2,
		PAUSE = 3,
		BACK = 4,
		JUMP_STAY = 5,
		MOVE_STAY = 6,
		VERT_STAY = 7
	}
	
	
	
	/// <summary>
	/// Appended to each received-input log line and incremented once per recognised input message,
	/// so the log shows their order.
	/// </summary>
	private static int msgCount = 1;
	/// <summary>
	/// Receive buffer kept across MultiplayerReceiver calls; an incomplete message left by one read
	/// sits at its start for the next read.
	/// </summary>
	private static byte[] buf = new byte[100];
	/// <summary>
	/// Count of leftover bytes at the start of buf; the next Receive writes after them.
	/// </summary>
	private static int bufKept = 0;
	public static void CreateSocket()
	{
		// A failed Connect is only logged; the socket stays assigned, and the Connected checks
		// elsewhere then stop sends and reads.
		Globals.sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		IPEndPoint ipep = new IPEndPoint(IPAddress.Parse(Globals.serverAddress), Globals.serverPort);
		try
		{
			Globals.sock.Connect(ipep);
		}
		catch (SocketException e)
		{
			Debug.Log(e.Message);
		}
		// Cleared so that a partial message from an earlier connection is not joined onto the new
		// stream.
		bufKept = 0;
		Globals.connectedPlayers.Clear ();		
		//populate with default data
		for(int i = 0; i < Globals.playerCount; i++)
			Globals.connectedPlayers.Add (i);
	}
	
	/// <summary>
	/// Sends a 3-byte EXIT_MATCH message, which is only a header, if still connected. It clears
	/// runThread in every case, so the receiver keeps reading but stops parsing.
	/// </summary>
	public static void LeaveMatch()
	{
		byte[] buf = new byte[3];
		int buf_size = 0;
		buf[buf_size++] = 3;//message size
		buf[buf_size++] = (byte)MultiPlayerCommon.msg_ids.EXIT_MATCH;//message id
		buf[buf_size++] = (byte)Globals.onlinePlayerNum;

		//Send the message
		if(Globals.sock.Connected)
	    	Globals.sock.Send (buf);
		Globals.runThread = false;
	}
	
	/// <summary>
	/// Builds the 12-byte INPUT layout described above; bytes 4-7 stay zero for PAUSE and BACK
	/// because only the second switch fills them.
	/// </summary>
	public static void SendOnlineInput(input_ids input_id, float val)
	{
		byte[] buf = new byte[12];
		int buf_size = 0;
		buf[buf_size++] = 12;
		buf[buf_size++] = (byte)MultiPlayerCommon.msg_ids.INPUT;//message id
		buf[buf_size++] = (byte)Globals.onlinePlayerNum;
		
		//byte[8:11]
		buf[buf_size++] = (byte)(int)input_id;
		// The frame timer for this input and player is read and then zeroed, so each message
		// carries the frames elapsed since the previous send of that input; a jump timer at 5
		// sends 5 and restarts at 0.
		int frame = 0;
		switch(input_id)
		{
		case input_ids.MOVE:
		case input_ids.MOVE_STAY:

			frame = InputWrapper.axisInputToFrameTimers[Globals.moveAxisRaw + Globals.onlinePlayerNum];
			InputWrapper.axisInputToFrameTimers[Globals.moveAxisRaw + Globals.onlinePlayerNum] = 0;
			break;
		case input_ids.VERT:
		case input_ids.VERT_STAY:

			frame = InputWrapper.axisInputToFrameTimers[Globals.vertMoveAxisRaw + Globals.onlinePlayerNum];
			InputWrapper.axisInputToFrameTimers[Globals.vertMoveAxisRaw + Globals.onlinePlayerNum] = 0;
			break;
		case input_ids.JUMP:
		case input_ids.JUMP_STAY:

			frame = InputWrapper.buttonInputToFrameTimers[Globals.jumpAxisRaw + Globals.onlinePlayerNum];
			InputWrapper.buttonInputToFrameTimers[Globals.jumpAxisRaw + Globals.onlinePlayerNum] = 0;
			break;
		case input_ids.PAUSE:

			frame = InputWrapper.buttonInputToFrameTimers[Globals.pauseAxisRaw + Globals.onlinePlayerNum];
			InputWrapper.buttonInputToFrameTimers[Globals.pauseAxisRaw + Globals.onlinePlayerNum] = 0;
			break;
		case input_ids.BACK:

			frame = InputWrapper.buttonInputToFrameTimers[Globals.backAxisRaw + Globals.onlinePlayerNum];
			InputWrapper.buttonInputToFrameTimers[Globals.backAxisRaw + Globals.onlinePlayerNum] = 0;
			break;
		}

		// Converted to network (big-endian) order before BitConverter, so the bytes are the same
		// on any host; QueueForwardOnlineInput reverses this with NetworkToHostOrder.
		frame = IPAddress.HostToNetworkOrder(frame);
		byte[] byteArr2 = System.BitConverter.GetBytes(frame);
		for(int i = 0; i < 4; i++)
		{
			buf[i + 8] = byteArr2[i];
		}

		switch(input_id)
		{
		case input_ids.JUMP:
		case input_ids.MOVE:
		case input_ids.VERT:
		case input_ids.JUMP_STAY:
		case input_ids.MOVE_STAY:
		case input_ids.VERT_STAY:
			//byte[4:7]
			byte[] byteArr = System.BitConverter.GetBytes(val);
			for(int i = 0; i < 4; i++)
			{
				buf[i + 4] = byteArr[i];
			}
			break;
		}
		Debug.Log(Time.time + " Sending input " + input_id);
		Globals.sock.Send(buf);
	}
	
	/// <summary>
	/// Nulling the field after Close makes repeated calls do nothing.
	/// </summary>
	public static void CloseSocket()
	{
		if(Globals.sock != null)
		{
			Debug.Log("Exiting network thread");
			Globals.sock.Close();
			Globals.sock = null;
		}
	}
	
	public static void MultiplayerReceiver()
	{
		byte[] buf2 = new byte[100];
		
		// Poll with a 1-microsecond timeout makes this check almost non-blocking, so the method
		// can be called every frame and returns at once when no data is waiting.
		if((Globals.sock.Connected) && (Globals.sock.Poll(1, SelectMode.SelectRead)))
		{
			// New bytes are appended after the kept partial message, so bytes_read counts both the
			// kept bytes and the new ones.
			int bytes_read = bufKept + Globals.sock.Receive(buf, bufKept, buf.Length - bufKept, SocketFlags.None);
			int bufIndex = 0;
			bufKept = 0;
			while (bytes_read > 0)
			{
				int msgLen = buf[bufIndex];
				// A length under 2 cannot hold a type byte, so the rest of the read is dropped. A
				// length beyond the unread bytes means the message is incomplete, so those bytes
				// move to the front. Example: a 15-byte read holds one 12-byte input plus 3 bytes
				// of the next; after the first is parsed, bytes_read is 3 and msgLen is 12, so 3
				// bytes are kept.
				if (msgLen < 2 || msgLen > bytes_read)
				{
					//keep a message cut by the end of the read for the next read
					bufKept = (msgLen < 2) ? 0 : bytes_read;
					System.Array.Copy(buf, bufIndex, buf, 0, bufKept);
					break;
				}

				if(Globals.runThread)
				{
					// Drops the length byte, so handlers see the type at index 0 and the player or
					// other fields from index 1. buf2 is reused, so bytes past messageSize may be
					// left from earlier messages.
					int messageSize = msgLen - 1;
					System.Array.Copy(buf, bufIndex + 1, buf2, 0, messageSize);
					ParseMessage(buf2, messageSize);
				}
				
				bytes_read -= msgLen;
				bufIndex += msgLen;
			}
		}
	}
	
	public static void ParseMessage(byte[] buf, int buf_size)
	{
		// Type values without a case, such as QUICK_MATCH and EXIT_MATCH, are ignored; only input
		// and join-response handlers receive the size.
		msg_ids msg = (msg_ids) buf[0];
		switch(msg)
		{
		case msg_ids.INPUT:
			Debug.Log(Time.time + " Got input message. ");
			QueueForwardOnlineInput(buf, buf_size);
			break;
		case msg_ids.POSITION:
			Debug.Log("Got position message. ");
			AdjustPosition (buf);
			break;
		case msg_ids.APPLY_SPIKE:
			ApplySpike(buf);
			break;
		case msg_ids.FINAL_HIT:
			DoOnlineFinisher(buf);
			break;
		case msg_ids.PLAYER_EXIT:
			Debug.Log("Got exit message. ");
			PlayerExit (buf);
			break;
		case msg_ids.PLAYER_JOINED:
			Debug.Log("Got player joined message. ");
			PlayerJoin (buf);
			break;
		case msg_ids.JOIN_MATCH:
			Debug.Log("Got join match message. ");
			JoinMatch (buf);
			break;
		case msg_ids.JOIN_REQUEST:
			Debug.Log ("Got join request message. ");
			JoinRequest(buf);
			break;
		case msg_ids.JOIN_RESPONSE:
			Debug.Log ("Got join response message.");
			JoinResponse(buf, buf_size);
			break;
		case msg_ids.PLAYER_NUMBER:
			Debug.Log("Got player num message. " + buf[1] + ". ");
			Globals.onlinePlayerNum = buf[1];
			break;
		case msg_ids.LOAD_PLAYER_SELECT:
			Debug.Log ("Got load player select message. ");
			LoadPlayerSelect(buf);
			break;
		}
		
	}
	
	public static void JoinRequest(byte[] buf)
	{
		// Only sets flags; PickPlayer acts on them in its own update.
		PickPlayer.joinRequest = true;
		PickPlayer.joinReqPlayerNum = buf[1];
	}
	
	public static void JoinResponse(byte[] buf, int buf_size)
	{
		PickPlayer.joinResponse = true;
		// The copy is limited by the message size, the source array and the destination, and it
		// includes the type byte at index 0.
		int copyLen = System.Math.Min(System.Math.Min(buf_size, buf.Length), PickPlayer.joinRespData.Length);
		if (copyLen > 0)
			System.Buffer.BlockCopy(buf, 0, PickPlayer.joinRespData, 0, copyLen);
	}
	
	public static void JoinMatch(byte[] buf)
	{
		//buf[1] is # of players
		//buf[2] is mode
		//buf[3] is stocks or mmatch time
		Globals.playerCount = buf[1];
		// Layout here is count at [1], mode at [2], value at [3], which differs from
		// LoadPlayerSelect.
		match_modes mode = (match_modes) buf[2];
		switch(mode)
		{
		case match_modes.MATCH_MODE_STOCK:
			Debug.Log("Got match mode stock message.");
			Globals.ArenaMode = Globals.ArenaModeEnum.SURVIVAL;
			Globals.stockCount = buf[3];
			break;
		case match_modes.MATCH_MODE_TIMED:
			Debug.Log("Got match mode timed message.");
			Globals.ArenaMode = Globals.ArenaModeEnum.TIMED;
			Globals.arenaTime = buf[3];
			break;
		}
		
		//Switch to next screen
		MultiPlayerMenuQuickMatchSearch.loadPlayerSelect = true;
		
		//Send acknowledge so that server knows this person is here
		byte[] buf2 = new byte[3];
		int bufIndex = 0;
		// The acknowledgement reuses the JOIN_REQUEST type with this client's player number and no
		// payload.
		buf2[bufIndex++] = 3;
		buf2[bufIndex++] = (byte)MultiPlayerCommon.msg_ids.JOIN_REQUEST;
		buf2[bufIndex++] = (byte)Globals.onlinePlayerNum;
		
		Globals.sock.Send (buf2);
	}
	
	public static void PlayerJoin(byte[] buf)
	{
		// Player numbers are 1-based: player 2 writes slot 1. Numbers outside the list are
		// ignored, and the list size comes from CreateSocket.
		int playerNum = buf[1];
		if (playerNum < 1 || playerNum > Globals.connectedPlayers.Count)
			return;

		Globals.connectedPlayers[playerNum - 1] = playerNum;

		//Set this to true to update the player select screen
		PickPlayer.playerJoin = true;
	}
	
	public static void PlayerExit(byte[] buf)
	{
		int playerNum = buf[1];
		if (playerNum < 1 || playerNum > Globals.connectedPlayers.Count)
			return;
		// -1 marks the slot as empty, in place of the player number that PlayerJoin stores.
		Globals.connectedPlayers[playerNum - 1] = -1;
		
		//Set this to true to update the player select screen
		PickPlayer.playerExit = true;
	}
	
	public static void AdjustPosition(byte[] buf)
	{
		int playerNum = buf[1];
		// x is read from bytes 2-5 and y from bytes 6-9 in host order; z is kept from the current
		// transform. Only the first matching player moves.
		float x = System.BitConverter.ToSingle(buf, 2);
		float y = System.BitConverter.ToSingle(buf, 6);
		
		//Find the right player object and adjust the position
		foreach(GameObject player in Globals.players)
		{
			InputHandler ih = player.GetComponent<InputHandler>();
			if(ih.playerNumber == playerNum)
			{
				player.transform.position = new Vector3(x, y, player.transform.position.z);
				break;
			}
		}
	}
	
	//stay vs restore based on the super variable and the current super state of the player for that
	//controller number
	public static void QueueForwardOnlineInput(byte[] buf, int bufSize)
	{
		//byte[1] = player number
		//byte[2] = type of input (jump, horMove, verMove, pause, back)
		//byte[4:7] = float value
		//byte[8:11] = max frame count for when this button was pressed
		
		if (bufSize < 7 || bufSize > buf.Length)
			return;
		// Offsets are one less than the sender's layout because the length byte was stripped: type
		// at [2], float at [3..6], frame at the last four bytes (7..10 for an 11-byte payload).
		int playerNum = buf[1];
		input_ids inputType = (input_ids)buf[2];
		// Reverses the sender's HostToNetworkOrder to recover the frame count that the queued
		// input must wait for.
		int maxFrameCount = System.Net.IPAddress.NetworkToHostOrder(System.BitConverter.ToInt32(buf, bufSize - 4));
		switch(inputType)
		{
		// STAY variants queue through QueueStubInputStay, the others through QueueStubInput; move
		// and vertical go to the axis queue, while jump, pause and back go to the button queue.
		case input_ids.MOVE_STAY://stay
			Debug.Log(Time.time + " Got horizontal move stay message for player " + playerNum + ". " + msgCount++);
			
			float moveVal = System.BitConverter.ToSingle(buf, 3);
			
			// Drops the final character of the player-one axis name and passes playerNum
			// separately, so any player's input is queued under the same base name.
			string moveAxis = Globals.p1MoveAxis.Substring(0, Globals.p1MoveAxis.Length - 1);
			InputWrapper.QueueStubInputStay(moveAxis, playerNum, maxFrameCount, moveVal, InputWrapper.axisInputQueue);
			
			break;
		case input_ids.JUMP_STAY:
			Debug.Log(Time.time + " Got jump stay message for player " + playerNum + ". " + msgCount++);
			
			float jumpVal = System.BitConverter.ToSingle(buf, 3);
			
			string jumpAxis = Globals.p1JumpAxis.Substring(0, Globals.p1JumpAxis.Length - 1);
			InputWrapper.QueueStubInputStay(jumpAxis, playerNum, maxFrameCount, jumpVal, InputWrapper.buttonInputQueue);
			
			break;
		case input_ids.VERT_STAY:
			Debug.Log(Time.time + " Got vertical move stay message for player " + playerNum + ". " + msgCount++);
			
			float vertVal = System.BitConverter.ToSingle(buf, 3);
			
			string vertAxis = Globals.p1VertMoveAxis.Substring(0, Globals.p1VertMoveAxis.Length - 1);
			InputWrapper.QueueStubInputStay(vertAxis, playerNum, maxFrameCount, vertVal, InputWrapper.axisInputQueue);
			
			break;
		case input_ids.MOVE://restore
			Debug.Log(Time.time + " Got horizontal move message for player " + playerNum + ". " + msgCount++);
			
			float horVal = System.BitConverter.ToSingle(buf, 3);
			
			string horAxis = Globals.p1MoveAxis.Substring(0, Globals.p1MoveAxis.Length - 1);
			InputWrapper.QueueStubInput(horAxis, playerNum, maxFrameCount, horVal, InputWrapper.axisInputQueue);
			
			break;
		case input_ids.JUMP:
			Debug.Log(Time.time + " Got jump message for player " + playerNum + ". " + msgCount++);
			
			float jVal = System.BitConverter.ToSingle(buf, 3);
			
			string jAxis = Globals.p1JumpAxis.Substring(0, Globals.p1JumpAxis.Length - 1);
			InputWrapper.QueueStubInput(jAxis, playerNum, maxFrameCount, jVal, InputWrapper.buttonInputQueue);
			
			break;
			
		case input_ids.VERT:
			Debug.Log(Time.time + " Got vertical move message for player " + playerNum + ". " + msgCount++);
			
			float verVal = System.BitConverter.ToSingle(buf, 3);
			
			string verAxis = Globals.p1VertMoveAxis.Substring(0, Globals.p1VertMoveAxis.Length - 1);
			InputWrapper.QueueStubInput(verAxis, playerNum, maxFrameCount, verVal, InputWrapper.axisInputQueue);
			
			break;
		// Pause and back use a fixed 1.0 because the sender leaves their float bytes at zero.
		case input_ids.PAUSE:
			Debug.Log(Time.time + " Got pause message for player " + playerNum + ". " + msgCount++);
			
			string pAxis = Globals.p1PauseAxis.Substring(0, Globals.p1PauseAxis.Length - 1);
			InputWrapper.QueueStubInput(pAxis, playerNum, maxFrameCount, 1.0f, InputWrapper.buttonInputQueue);
			
			break;
		case input_ids.BACK:
			Debug.Log(Time.time + " Got back message for player " + playerNum + ". " + msgCount++);
			
			string bAxis = Globals.p1BackAxis.Substring(0, Globals.p1BackAxis.Length - 1);
			InputWrapper.QueueStubInput(bAxis, playerNum, maxFrameCount, 1.0f, InputWrapper.buttonInputQueue);
			
			break;
		}
	}
	
	
	//Checks if a queued input needs to be forwarded.
	public static void ForwardOnlineInput()
	{
		//Get the next axis input from the queue, wait for the right timeframe, forward it
		if((InputWrapper.axisInputQueue != null) && (InputWrapper.axisInputQueue.Count > 0))
		{
			// Only the head of each queue is examined, so at most one axis input and one button
			// input are released per call, in arrival order.
			QueuedInput qInput = InputWrapper.axisInputQueue.Peek();
			Debug.Log("Looking up " + qInput.AxisRaw + qInput.Player);
			int numFrames = InputWrapper.axisInputToFrameTimers[qInput.AxisRaw + qInput.Player];
			// Released once the local timer for that input and player reaches the queued offset.
			// The timer is then zeroed, so the next input counts from here. Example: with an
			// offset of 5 and a timer at 3, the input waits; at 5 it is released and the timer
			// becomes 0.
			if(qInput.FrameOffest <= numFrames)
			{
				InputWrapper.axisInputToFrameTimers[qInput.AxisRaw + qInput.Player] = 0;
				InputWrapper.axisInputQueue.Dequeue();
				if(qInput.StubStay)
				{
					InputWrapper.StubInputStay(qInput.AxisRaw, qInput.Player, qInput.Value);
				}
				else
				{
					InputWrapper.StubInput(qInput.AxisRaw, qInput.Player, qInput.Value);
				}
			}
		}
		if((InputWrapper.buttonInputQueue != null) && (InputWrapper.buttonInputQueue.Count > 0))
		{
			QueuedInput qInput = InputWrapper.buttonInputQueue.Peek();
			Debug.Log(Time.time + " Looking up " + qInput.AxisRaw + qInput.Player);
			int numFrames = InputWrapper.buttonInputToFrameTimers[qInput.AxisRaw + qInput.Player];
			if(qInput.FrameOffest <= numFrames)
			{
				InputWrapper.buttonInputToFrameTimers[qInput.AxisRaw + qInput.Player] = 0;
				InputWrapper.buttonInputQueue.Dequeue();
				if(qInput.StubStay)
				{
					InputWrapper.StubInputStay(qInput.AxisRaw, qInput.Player, qInput.Value);
				}
				else
				{
					InputWrapper.StubInput(qInput.AxisRaw, qInput.Player, qInput.Value);
				}
			}
		}
	}
	
	//buf[1] = mode
	//buf[2] = stock or time
	public static void LoadPlayerSelect(byte[] buf)
	{
		// Layout here is mode at [1], stock or time at [2] and player count at [3].
		match_modes mode = (match_modes) buf[1];
		switch(mode)
		{
		case match_modes.MATCH_MODE_STOCK:
			Debug.Log("Got match mode stock message.");
			Globals.ArenaMode = Globals.ArenaModeEnum.SURVIVAL;
			Globals.stockCount = buf[2];
			break;
		case match_modes.MATCH_MODE_TIMED:
			Debug.Log("Got match mode timed message.");
			Globals.ArenaMode = Globals.ArenaModeEnum.TIMED;
			Globals.arenaTime = buf[2];
			break;
		}
		Globals.playerCount = buf[3];
		MultiPlayerMenuQuickMatchSearch.loadPlayerSelect = true;
	}
	
	public static void ApplySpike(byte[] buf)
	{
		int spikerPlayerNum = buf[1];
		int spikeVicPlayerNum = buf[2];
		
		GameObject spiker = null;
		GameObject spikee = null;
		
		// If both numbers match the same player, the else branch makes that player the spiker
		// only.
		for(int i = 0; i < Globals.players.Count; i++)
		{
			if(Globals.players[i].GetComponent<InputHandler>().playerNumber == spikerPlayerNum)
				spiker = Globals.players[i];
			else if(Globals.players[i].GetComponent<InputHandler>().playerNumber == spikeVicPlayerNum)
				spikee = Globals.players[i];
		}
		
		// The Spike is added only if none is present, so repeated messages neither stack nor start
		// another hit pause.
		if(spikee.GetComponent<Spike>() == null)
		{
			spikee.AddComponent<Spike>();
			spikee.GetComponent<Spike>().spiker = spiker;
			GameObject.Find ("Main Camera").GetComponent<HitPause>().DoHitPause();
		}
	}
	
	public static void DoOnlineFinisher(byte[] buf)
	{
		// 0 is the normal finisher and 1 the show finisher; other values do nothing.
		if(buf[1] == 0)//normal finisher
		{
			int winnerNum = buf[2];
			GameObject winner = null;
			foreach(GameObject player in Globals.players)
			{
				if(player.GetComponent<InputHandler>().playerNumber == winnerNum)
				{
					winner = player;
					break;
				}
			}
			GameObject.Find ("Main Camera").GetComponent<LastHit>().DoLastHit(winner);
			winner.GetComponent<Jump>().enabled = false;
			Debug.Log("Got online final hit normal");
		}
		else if(buf[1] == 1)//show finisher
		{
			int winnerNum = buf[2];
			int loserNum = buf[3];
			Debug.Log("Got online final hit finisher");
			GameObject winner = null;
			GameObject loser = null;
			foreach(GameObject player in Globals.players)
			{
				if(player.GetComponent<InputHandler>().playerNumber == winnerNum)
				{
					winner = player;
				}
				else if(player.GetComponent<InputHandler>().playerNumber == loserNum)
				{
					loser = player;
				}
			}
			
			// The prefab name is the object name up to '(', so an instance named like X(Clone)
			// loads Prefabs/Characters/XTrailer.
			string winnerName = winner.name.Substring(0, winner.name.IndexOf('('));
			GameObject winnerFinisher = Instantiate(Resources.Load("Prefabs/Characters/" + winnerName + "Trailer")) as GameObject;
			// Trailers are placed at heights 2000 and 2100, both at the winner's depth.
			winnerFinisher.transform.position = new Vector3(0, 2000, winner.transform.position.z);
			
			string loserName = loser.name.Substring(0, loser.name.IndexOf('('));
			GameObject loserFinisher = Instantiate(Resources.Load("Prefabs/Characters/" + loserName + "Trailer")) as GameObject;
			loserFinisher.transform.position = new Vector3(0, 2100, winner.transform.position.z);
			GameObject.Find("Main Camera").gameObject.GetComponent<FinisherController>().
				SpawnFinisher(winnerFinisher, loserFinisher, winner.renderer.material.mainTexture);
			
			//disable character controller
			winner.GetComponent<InputHandler>().enabled = false;
			// With input disabled, both fighters are moved 2000 units to opposite sides.
			loser.GetComponent<InputHandler>().enabled = false;
			winner.transform.position += new Vector3(2000, 0, 0);
			loser.transform.position += new Vector3(-2000, 0, 0);
		}
	}
	
	/// <summary>
	/// The body is empty, so calling it has no effect.
	/// </summary>
	public static void PlaymodeCallback()
	{
	}
}
