/*
 * Puts a RabbitMQ AMQP queue or an MSMQ private queue behind one API, choosing the protocol from
 * the URI scheme. QueueURI splits a URI into host, port, virtual host, queue name (from the query)
 * and credentials. SQueue extends it and opens the connection in its constructor; QueueAccesMode
 * decides whether it may send, receive, or both. Messages travel as raw bytes and arrive either
 * through Receive or, between ReceiveStart and ReceiveStop or Dispose, through the MessageReceived
 * event. Static Create and Delete set up or remove the AMQP exchange/queue pair or the MSMQ queue,
 * and the statistics methods parse a text listing read from TCP port 5600.
 */
using System;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace PRIDALIN.Messaging
{
	/// <summary>
	/// Send, Receive and ReceiveStart throw when the queue was opened for the other direction only.
	/// </summary>
	public enum QueueAccesMode
	{
		Receive,
		Send,
		SendAndReceive
	}

	// trida pro klienta spojeni s fronami (reprezentace URI)
	public class QueueURI
	{
		// URI scheme
		public string Scheme;
		// DNS nebo IP serverove masiny
		public string Host;
		// port serveru
		public ushort Port;
		// AMQP virtual hosts
		public string VirtualHost;
		// Nazev fronty
		public string Name;
		// prihlasovaci jmeno
		public string UserName;
		// heslo
		public string Password;
		// priznak lokalni bezici sluzby MSQUEUE
		public bool IsLoopback;

		public QueueURI()
		{
		}

		// konstruktor nove sQueue s konektoru z URI
		public QueueURI( string uri )
		{
			Uri u = new Uri( uri );
			Scheme = u.Scheme;
			Host = u.Host;
			// Uri reports -1 when no port is given and the scheme has no known default; 0 then
			// makes the connection code keep the factory's default port.
			Port = (ushort)(u.Port < 0 ? 0 : u.Port);
			VirtualHost = u.LocalPath.Substring(1);
			Name = u.Query.Substring(1);
			// A limit of two parts keeps any further ':' inside the password; with no ':' the
			// password is empty.
			string[] usr = u.UserInfo.Split(new char[]{':'},2);
			UserName = usr[0];
			if(usr.Length > 1)
				Password = usr[1];
			else
				Password = "";
			IsLoopback = u.IsLoopback;
		}
	}

	// trida pro praci s frontou
	public class SQueue : QueueURI, IDisposable
	{
		// typ vysledku funkce GetQueuesInfo (statistiky serveru)
		public class sQueueInfo
		{
			// Nazev fronty
			public string Name;
			// pocet zprav ve fronte
			public int Messages;
			// velikost pameti zabranou frontou
			public long MemoryUsage;
		}
		// callback funkce pro prijem zpravy
                public delegate void OnMessageReceived(object sender,
                                        string consumerTag,
                                        ulong deliveryTag,
                                        bool redelivered,
                                        string exchange,
                                        string routingKey,
                                        byte[] body);

		public enum eProtocol
		{
			ampq,
			msmq
		}

		// protokol, abstrakce
		private eProtocol Protocol;

		// AMQP factory
		private ConnectionFactory factory = null;
		// AMQP connection
		private IConnection conn = null;
		// AMQP channel
		private IModel ch = null;
		// AMQP rezim frontz
		private IBasicProperties property = null;
		// AMQP konzumer
		private BasicConsumer consumer = null;

		// MSMQ fronta
		private System.Messaging.MessageQueue MSQueue = null;
		// MSMQ zapinac prijem
		private bool Receiving = false;
		/// <summary>
		/// Lets ReceiveStart and ReceiveStop change Receiving and issue the consume or cancel call
		/// as one step.
		/// </summary>
		private object lockReceiving = new object();

		// rezim fronty (pro kterou stranu je otevrena)
		private QueueAccesMode accesMode;

		// udalost callbacku
                public event OnMessageReceived MessageReceived = null;

		// konstruktor nove sQueue
		public SQueue( string uri, QueueAccesMode accesMode )
			: base( uri )
		{
			this.accesMode = accesMode;
			// Uri lower-cases the scheme, so anything other than amqp selects MSMQ.
			Protocol = Scheme=="amqp" ? eProtocol.ampq : eProtocol.msmq;

			if( Protocol == eProtocol.ampq )
			{
				// inicializace AMQP factory
				factory = new ConnectionFactory ();
				factory.UserName = UserName;
				factory.Password = Password;
				factory.VirtualHost = VirtualHost;
				factory.HostName = Host;
				if( Port != 0 ) factory.Port = Port;
			        // The connection and channel open here, so an unreachable broker makes the
			        // constructor throw.
			        conn = factory.CreateConnection ();
			        ch = conn.CreateModel ();

				// inicializace AMQP rezimu
				if( accesMode == QueueAccesMode.Send || accesMode == QueueAccesMode.SendAndReceive )
				{
					consumer = null;
					property = ch.CreateBasicProperties ();
					// Reused by every Send; the broker does not write non-persistent messages to
					// disk, even though Create declares the queue durable.
					property.SetPersistent (false);
				}
				if( accesMode == QueueAccesMode.Receive || accesMode == QueueAccesMode.SendAndReceive )
				{
					// init konzumeru
        				consumer = new BasicConsumer (ch);
					consumer.MessageReceived += new BasicConsumer.OnMessageReceived (onMsgReceived);
				}
			}
			else
			{
				
				// Local hosts use the .\private$ path; other hosts use a DIRECT=TCP format name to
				// open their private queue.
				string qn = @".\private$\" + Name;
                	        if( IsLoopback )
                	                qn = @".\private$\" + Name;
                	        else
                	                qn = @"FormatName:DIRECT=TCP:" + Host + @"\private$\" + Name;

                	        // nalezeni/inicializaci fronty
				System.Messaging.QueueAccessMode MSQAM;
				if( accesMode == QueueAccesMode.Receive )
					MSQAM = System.Messaging.QueueAccessMode.Receive;
				else if( accesMode == QueueAccesMode.Send )
					MSQAM = System.Messaging.QueueAccessMode.Send;
				else
					MSQAM = System.Messaging.QueueAccessMode.SendAndReceive;
				MSQueue = new System.Messaging.MessageQueue( qn, MSQAM );
                		// Send(byte[]) therefore stores the array in .NET binary serialization
                		// format, which ReadBinaryBody parses back into raw bytes.
                		MSQueue.Formatter = new System.Messaging.BinaryMessageFormatter();
			}
		}
	
		// zjisti protokol
		public eProtocol GetProtocol()
		{
			return Protocol;
		}
	
		// zjisti protokol z URI
		public static eProtocol GetProtocol(QueueURI qUri)
		{
			return qUri.Scheme=="amqp" ? SQueue.eProtocol.ampq : SQueue.eProtocol.msmq;
		}
	
		// spusteni prijmu 
		public void ReceiveStart()
		{
			// A call while already receiving does nothing. AMQP consumption uses autoAck true, so
			// each message counts as acknowledged as soon as it is delivered.
			if(accesMode!=QueueAccesMode.Receive&&accesMode!=QueueAccesMode.SendAndReceive)
				throw new Exception("Call ReceiveStart() on Message Queue opened only for sending");
			lock( lockReceiving )
			{
				if( !Receiving )
				{
					// AMQP
					if( Protocol == eProtocol.ampq )
					{
						if( consumer != null )
						{
							Receiving = true;
							ch.BasicConsume (Name, true, consumer);
						}
					}
					// MSQUEUE
					else
					{
						try { System.Messaging.MessageQueue.EnableConnectionCache = false; }
						catch( NotImplementedException ) { } // Mono System.Messaging nema
						// Set before the thread starts, because MessageEventHandler loops only
						// while Receiving is true.
						Receiving = true;
						// prijem ve vlakne: Mono System.Messaging udalost ReceiveCompleted nevyvola a po timeoutu BeginReceive skonci bez callbacku
						new System.Threading.Thread(MessageEventHandler) { IsBackground = true }.Start();
					}
				}
			}
		}

		// zastaveni prijmu zprav fronty
		public void ReceiveStop()
		{
			// Clearing Receiving ends the MSMQ thread after its current receive, which waits at
			// most one second; AMQP deliveries stop once the consumer tag is cancelled.
			lock( lockReceiving )
			{
				if( Receiving )
				{
					Receiving = false;
					// AMQP
					if( Protocol == eProtocol.ampq )
					{
						if( consumer != null )
						{
							ch.BasicCancel( consumer.ConsumerTag );
						}
					}
				}
			}
		}

		// vytvoreni AMQP spojeni z URI
		private static IConnection CreateConnectionFromUri(QueueURI qUri)
		{
			// The caller owns the returned connection and must close it, as Create and Delete do
			// in their finally blocks.
			ConnectionFactory factory = new ConnectionFactory ();
			factory.UserName = qUri.UserName;
			factory.Password = qUri.Password;
			factory.VirtualHost = qUri.VirtualHost;
			factory.HostName = qUri.Host;
			if( qUri.Port != 0 ) factory.Port = qUri.Port;
			return factory.CreateConnection ();
		}

		// metoda Create pro AMQP
		public static void Create(string name, Client client)
		{
			// Declares a durable fanout exchange and a durable, non-exclusive, non-auto-delete
			// queue with the same name, bound with an empty routing key. Send publishes to the
			// exchange named after the queue, so messages reach the queue only through this
			// binding.
			client.ch.ExchangeDeclare(name, "fanout", true, false, null);
			client.ch.QueueDeclare (name, true, false, false, null);
			client.ch.QueueBind (name, name, "", null);
		}

		// static method Create
		public static void Create(string uri)
		{
			// Opens a short-lived connection just for the declarations. For MSMQ it creates a
			// non-transactional private queue only if none exists.
			QueueURI qUri = new QueueURI(uri);
			SQueue.eProtocol SQP = GetProtocol(qUri);

			if( SQP == SQueue.eProtocol.ampq )
			{
				IConnection conn = CreateConnectionFromUri(qUri);
				try
				{
					IModel ch = conn.CreateModel ();
					ch.ExchangeDeclare(qUri.Name, "fanout", true, false, null);
					ch.QueueDeclare (qUri.Name, true, false, false, null);
					ch.QueueBind (qUri.Name, qUri.Name, "", null);
					ch.Close ();
				}
				finally { conn.Close (); }
			}
			else
			{
	                        string qn = @".\private$\" + qUri.Name;
	                        if( qUri.IsLoopback )
	                                qn = @".\private$\" + qUri.Name;
	                        else
	                                qn = qUri.Host + @"\private$\" + qUri.Name; // Exists a Create neberou FormatName
	
	                        // nalezeni/inicializaci fronty
	                        if(!System.Messaging.MessageQueue.Exists(qn))
	                        {
	                                System.Messaging.MessageQueue MSQueue = System.Messaging.MessageQueue.Create( qn, false );
	                                MSQueue.Close();
	                        }
			}
		}

		// metoda Delete z AMQP spojeni
		public static uint Delete(string name, Client client)
		{
			// Removes binding, exchange and queue in that order. With ifUnused and ifEmpty false,
			// QueueDelete removes even a busy, non-empty queue and returns the number of messages
			// it held.
			client.ch.QueueUnbind (name, name, "", null);
			client.ch.ExchangeDelete (name,false);
			return client.ch.QueueDelete (name, false, false);
		}

		// static method Delete
		public static int Delete(string uri)
		{
			// Returns the deleted queue's message count for AMQP, and -1 for MSMQ, where no count
			// is available.
			QueueURI qUri = new QueueURI(uri);
			SQueue.eProtocol sqptc = GetProtocol(qUri);

			if( sqptc == SQueue.eProtocol.ampq )
			{
				IConnection conn = CreateConnectionFromUri(qUri);
				try
				{
					IModel ch = conn.CreateModel ();
					ch.QueueUnbind (qUri.Name, qUri.Name, "", null);
					ch.ExchangeDelete (qUri.Name,false);
					uint res = ch.QueueDelete (qUri.Name, false, false);
					ch.Close ();
					return (int)res;
				}
				finally { conn.Close (); }
			}
			else
			{
	                        string qn = @".\private$\" + qUri.Name;
	                        if(qUri.IsLoopback)
	                                qn = @".\private$\" + qUri.Name;
	                        else
	                                qn = qUri.Host + @"\private$\" + qUri.Name; // Delete nebere FormatName

	                        // smazani fronty
	                        System.Messaging.MessageQueue.Delete( qn );
				return -1;
			}
		}

		// metoda zjisteni poctu zprav AMQP spojeni
		public int GetMessagesCount()
		{
			// Reads lines from port 5600 on Host until one whose first field equals Name; for
			// "orders\t42" and Name "orders" the result is 42. It stays -1 for MSMQ, when the name
			// never appears, or on any network or parse error, which is swallowed.
			int result = -1;
			System.Net.Sockets.Socket socket = null;
                        try
                        {
                                System.Text.RegularExpressions.Regex MaskRec = new System.Text.RegularExpressions.Regex(@"([a-zA-Z0-9._%+-]+)[\t ]+([0-9]+)");
				if( Protocol == eProtocol.ampq )
				{
                                socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
                                socket.Connect(Host,5600);

                                System.Net.Sockets.NetworkStream ns = new System.Net.Sockets.NetworkStream(socket);

                                int b;
                                string s;
                                do
                                {
                                        s = "";
                                        while(true)
                                        {
                                                b = ns.ReadByte();
                                                // CR and LF both end a line, so a CRLF pair yields
                                                // an extra empty line, which does not match.
                                                if(b==-1||b=='\n'||b=='\r')
                                                {
                                                        break;
                                                }
                                                s = s + (char)b;
                                        }
                                        System.Text.RegularExpressions.Match m = MaskRec.Match(s);

                                        if(m.Success)
                                        {
                                                if(m.Groups[1].Value == Name)
                                                        result = int.Parse(m.Groups[2].Value);
                                        }

                                }while(result==-1&&b!=-1);
                                ns.Close();
                                socket.Close();
				}
                        }
                        catch
                        {
                                if( socket != null ) socket.Close();
                        }
			return result;
		}

		// static method
		public static sQueueInfo[] GetQueuesInfo( string host )
		{
			// Reads the same line format with a third column: "orders 42 1024" gives Name
			// "orders", Messages 42, MemoryUsage 1024. Reading runs to end of stream; an error
			// stops it and returns the entries parsed so far.
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			System.Net.Sockets.Socket socket = null;
			try
			{
				System.Text.RegularExpressions.Regex MaskRec = new System.Text.RegularExpressions.Regex(@"([a-zA-Z0-9._%+-]+)[\t ]+([0-9]+)[\t ]+([0-9]+)");
				socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
				socket.Connect(host,5600);

				System.Net.Sockets.NetworkStream ns = new System.Net.Sockets.NetworkStream(socket);

				int b;
				string s;
				do
				{
					s = "";
					while(true)
					{
						b = ns.ReadByte();
						if(b==-1||b=='\n'||b=='\r')
						{
							break;
						}
						s = s + (char)b;
					}
					System.Text.RegularExpressions.Match m = MaskRec.Match(s);

					if(m.Success)
					{
						sQueueInfo info = new sQueueInfo();
						info.Name = m.Groups[1].Value;
						info.Messages = int.Parse(m.Groups[2].Value);
						info.MemoryUsage =  long.Parse(m.Groups[3].Value);
						list.Add(info);
					}
				
				}while(b!=-1);
				ns.Close();
				socket.Close();		
			}
			catch
			{
				if( socket != null ) socket.Close();
			}
			return (sQueueInfo[])list.ToArray(typeof(sQueueInfo));
		}

		// odeslat zpravu z parametru
		public void Send( Object value )
		{
			// Array elements are sent one by one in index order; elements or values that do not
			// implement ISerialization are skipped without error.
			if( value.GetType().IsArray )
			{
				for(int i=0; i<((Array)value).Length; i++)
				{
					Object elem = ((Array)value).GetValue(i);
					if( elem is Serialization.ISerialization )
						Send((Serialization.ISerialization)elem);
				}
			}
			else if( value is Serialization.ISerialization )
				Send((Serialization.ISerialization)value);
		}

		// odesilani serializovaneho objektu 
		public void Send( Serialization.ISerialization value )
		{
			byte[] data = value.Serialize();
			if( data != null  )
				Send(data);
		}

		// odesilani raw binarnich dat
		public void Send(byte[] body)
		{
			if(accesMode!=QueueAccesMode.Send&&accesMode!=QueueAccesMode.SendAndReceive)
				throw new Exception("Call Send() on Message Queue opened only for reading");
			// AMQP publishes to the exchange named Name with an empty routing key and mandatory
			// false, so an unbound exchange drops the message silently.
			if( Protocol == eProtocol.ampq )
				ch.BasicPublish (Name, "", false, property, body);
			else
				MSQueue.Send(body);
		}

		// prijem/vycteni zpravy
		public byte[] Receive()
		{
			if(accesMode!=QueueAccesMode.Receive&&accesMode!=QueueAccesMode.SendAndReceive)
				throw new Exception("Call Receive() on Message Queue opened only for sending");
			if( Protocol == eProtocol.ampq )
			{
				// BasicGet does not wait, and null means the queue is empty; MSMQ Receive without
				// a timeout blocks until a message arrives.
				BasicGetResult result = ch.BasicGet (Name, true);
				return result==null?null:result.Body;
			}
			else
			{
				System.Messaging.Message msg = MSQueue.Receive();
				return ReadBinaryBody(msg);
			}
		}

		// precteni tela zpravy zapsane BinaryMessageFormatter jako pole bajtu
		private static byte[] ReadBinaryBody(System.Messaging.Message msg)
		{
			// Accepts only the layout BinaryMessageFormatter writes for a byte[]: a 17-byte header
			// record, then a 10-byte array record head. For a 5-byte array the data starts at
			// offset 27, and ReadBytes(5) returns it. Any other body, or a length beyond the
			// remaining stream, throws SerializationException; the trailing end record is not
			// read.
			System.IO.Stream stream = msg.BodyStream;
			// Rewinds so parsing starts at the first byte even if the stream was read before.
			stream.Position = 0;
			System.IO.BinaryReader br = new System.IO.BinaryReader(stream);
			// SerializedStreamHeader: typ, RootId, HeaderId, MajorVersion, MinorVersion
			if( br.ReadByte() != 0 )
				throw new System.Runtime.Serialization.SerializationException("Message body is not a byte array");
			br.ReadInt32(); br.ReadInt32(); br.ReadInt32(); br.ReadInt32();
			// ArraySinglePrimitive: typ, ObjectId, Length, PrimitiveType (Byte)
			if( br.ReadByte() != 15 )
				throw new System.Runtime.Serialization.SerializationException("Message body is not a byte array");
			br.ReadInt32();
			int length = br.ReadInt32();
			if( br.ReadByte() != 2 || length < 0 || length > stream.Length - stream.Position )
				throw new System.Runtime.Serialization.SerializationException("Message body is not a byte array");
			return br.ReadBytes(length);
		}

		// prijem/vycteni zpravy
		public byte[] Receive(out int messageCount)
		{
			if(accesMode!=QueueAccesMode.Receive&&accesMode!=QueueAccesMode.SendAndReceive)
				throw new Exception("Call Receive() on Message Queue opened only for sending");
			if( Protocol == eProtocol.ampq )
			{
				BasicGetResult result = ch.BasicGet (Name, true);
				if(result==null)
				{
					messageCount = 0;
					return null;
				}
				// The count of messages still in the queue after this one was taken.
				messageCount = (int)result.MessageCount;
				return result.Body;
			}
			else
			{
				System.Messaging.Message msg = MSQueue.Receive();
				messageCount = -1;
				return ReadBinaryBody(msg);
			}
		}
		// purge fronty
		public int Purge()
		{
			// AMQP returns the purged message count; MSMQ gives none, hence -1.
			if( Protocol == eProtocol.ampq )
				return (int)ch.QueuePurge(Name);
			else
			{
				MSQueue.Purge();
				return -1;
			}
		}

		// pomocna funkce trida consumer AMQP - ASYNC PRIJEM
		void onMsgReceived(object sender, string consumerTag, ulong deliveryTag, bool redelivered, string exchange, string routingKey, IBasicProperties properties, byte[] body)
                {
			// The AMQP message properties are not passed on to MessageReceived subscribers.
			if( MessageReceived != null )
				MessageReceived (this, consumerTag, deliveryTag, redelivered, exchange, routingKey, body);
                }

		// pomocna funkce trida MSQueue - ASYNC PRIJEM
                private void MessageEventHandler()
                {
                    // On an idle queue the one-second timeout makes Receive throw. That exception
                    // is swallowed, so the loop rechecks Receiving at least once a second.
                    while( Receiving )
                    {
                        bool receive = false;
                        System.Messaging.Message message = null;
                        try
                        {
                                message = MSQueue.Receive(new TimeSpan(0,0,1));
                                receive = true;
                        }
                        catch(System.Messaging.MessageQueueException)
                        {
                        }
                        catch(Exception)
                        {
                        }

                        // zprava, ktera neni pole bajtu, nebo chyba obsluhy nesmi ukoncit vlakno (a proces)
                        if( receive && MessageReceived != null )
                                try { MessageReceived(this, Name, 0, false, "", "", ReadBinaryBody(message)); }
                                catch(Exception) { }
                    }
                }

		// uvolneni Frony
		public void Dispose()
		{
			// AMQP closes the channel before its connection; MSMQ stops the receive thread before
			// closing the queue. Every exception is swallowed, so Dispose never throws.
			Console.WriteLine("Dispose");
			try
			{
				if( Protocol == eProtocol.ampq )
				{
					if( ch != null && ch.IsOpen )
						ch.Close (1, "Closing the channel");
					if( conn != null )
						conn.Close (1, "Closing the connection");
				}
				else
				{
					ReceiveStop();
					MSQueue.Close();
				}
			}
			catch
			{
			}
		}
	}
}
