/*
 * A console demo that creates a queue from its address and sends ten UTF-8 text messages. It then
 * reads them back asynchronously through a receive event. Receiving is started, stopped and
 * started again, and each step waits for Enter so the pause and resume can be watched. Any
 * exception is printed, not rethrown.
 */
using System;
using System.Text;
using System.Threading;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace PRIDALIN.Messaging.Tests
{

	class MainClass
	{
		static void msgReceived(object sender, string consumerTag, ulong deliveryTag, bool redelivered, string exchange, string routingKey, IBasicProperties properties, byte[] body)
		{
			Console.WriteLine ("Fronta1: " + Encoding.UTF8.GetString (body));
			// Blocking for one second per message makes the pace of delivery visible on the
			// console.
			Thread.Sleep (1000);
		}
		static void msgReceived2(object sender, string consumerTag, ulong deliveryTag, bool redelivered, string exchange, string routingKey, IBasicProperties properties, byte[] body)
		{
			Console.WriteLine ("Fronta2: " + Encoding.UTF8.GetString (body));
		}

		static void msgSQueueReceived(object sender, string consumerTag, ulong deliveryTag, bool redelivered, string exchange, string routingKey, byte[] body)
		{
			Console.WriteLine ("Fronta: " + Encoding.UTF8.GetString (body));
		}

		public static void Main (string[] args)
		{
			try
			{

				SQueue.Create("msmq://localhost/?test");

				Console.WriteLine ("Zacinam odesilat " + DateTime.UtcNow);
				// odesilani

				SQueue sQSnd = new SQueue("msmq://localhost/?test", QueueAccesMode.Send );
				for(int i=0; i<10; i++)
					sQSnd.Send (Encoding.UTF8.GetBytes ("Zprava " + i));
				Console.WriteLine ("Odeslano " + DateTime.UtcNow);

				// The sender is disposed before the receiver opens, so the sending side is closed
				// before any receive begins.
				sQSnd.Dispose();

				// ASYNC prijem
				SQueue sQRcv = new SQueue("msmq://localhost/?test", QueueAccesMode.Receive );
				// This handler has no properties parameter, unlike the RabbitMQ consumer delegate,
				// because its signature must match SQueue.OnMessageReceived.
				sQRcv.MessageReceived += new SQueue.OnMessageReceived(msgSQueueReceived);

				sQRcv.ReceiveStart();

				// Each ReadLine blocks the main thread until Enter is pressed, while the receive
				// callbacks print the incoming messages.
				Console.ReadLine();
				sQRcv.ReceiveStop();
				Console.ReadLine();
				sQRcv.ReceiveStart();
				Console.ReadLine();

				sQRcv.Dispose();
			}
			catch(Exception ea)
			{
				Console.WriteLine(ea);
			}
		}
	}
}
