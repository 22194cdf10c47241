/*
 * Wraps one RabbitMQ connection and one channel behind a small queue API. Connect must run first,
 * since every other method except Close uses ch, which stays null until then. SQueueCreate
 * declares a durable fanout exchange and a durable queue under the same name and binds them, so
 * Send with that name as the exchange lands in that queue. Receive then polls the queue with
 * automatic acknowledgement.
 */
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace PRIDALIN.Messaging
{
	public class Client
	{
		private ConnectionFactory factory;
		private IConnection conn;
		internal IModel ch;
		private IBasicProperties property;
		public  Client()
		{
			factory = null;
			conn = null;
			ch = null;
			property = null;
		}
		public void Connect(string host, string vhost, string user, string password)
		{
			factory = new ConnectionFactory ();
			factory.UserName = user;
			factory.Password = password;
			factory.VirtualHost = vhost;
			factory.HostName = host;
			conn = factory.CreateConnection ();
			ch = conn.CreateModel ();
		}
		public void SQueueCreate(string queue)
		{
			ch.ExchangeDeclare(queue, "fanout", true, false, null);
			ch.QueueDeclare (queue, true, false, false, null);
			ch.QueueBind (queue, queue, "", null);
		}
		public uint SQueueDelete(string queue)
		{
			ch.QueueUnbind (queue, queue, "", null);
			ch.ExchangeDelete (queue,false);
			return ch.QueueDelete (queue, false, false);
		}
		public uint QueuePurge(string queue)
		{
			return ch.QueuePurge(queue);
			
		}
		public byte[] Receive(string queue)
		{
			BasicGetResult result = ch.BasicGet (queue, true);
			return result==null?null:result.Body;
		}
		public byte[] Receive(string queue,out uint messageCount)
		{
			BasicGetResult result = ch.BasicGet (queue, true);
			if(result==null)
			{
				// An empty queue gives null and a count of 0. Otherwise the count is how many
				// messages the broker still holds after this one.
				messageCount = 0;
				return null;
			}
			messageCount = result.MessageCount;
			return result.Body;
		}
		public void Send(string exchange, byte[] body)
		{
			ch.BasicPublish (exchange, "", false, property, body);
		}
		public void Close()
		{
			if(ch!=null)
				ch.Close (1, "Closing the channel");
			if(conn!=null)
				conn.Close (1, "Closing the connection");
		}
	}
}
