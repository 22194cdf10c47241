/*
 * Adapts RabbitMQ's DefaultBasicConsumer so that each delivered message is passed on, with all its
 * delivery fields, to handlers attached to one event. The client library calls the
 * HandleBasicDeliver override for every delivery, and the override raises MessageReceived only
 * when something has subscribed. With no subscriber, this class drops the message without any
 * notice. No acknowledgement is sent here.
 */
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace PRIDALIN.Messaging
{
        internal class BasicConsumer : DefaultBasicConsumer 	{
                // callback funkce pro prijem zpravy
                public delegate void OnMessageReceived(object sender,
                                        string consumerTag,
                                        ulong deliveryTag,
                                        bool redelivered,
                                        string exchange,
                                        string routingKey,
                                        IBasicProperties properties,
                                        byte[] body);
                // udalost callbacku
                public event OnMessageReceived MessageReceived = null;

                /// <summary>
                /// The channel goes to DefaultBasicConsumer, which keeps it as this consumer's
                /// Model. The consumer must be registered with BasicConsume on that same channel
                /// before any delivery reaches it.
                /// </summary>
                public BasicConsumer(IModel model)
                        : base(model) {}

                // prijem zpravy v callbacku
                public override void HandleBasicDeliver(string consumerTag,
                                ulong deliveryTag,
                                bool redelivered,
                                string exchange,
                                string routingKey,
                                IBasicProperties properties,
                                byte[] body)
                {
                        // provola se callback
                        if (MessageReceived != null)
                                MessageReceived(this,
                                                consumerTag,
                                                deliveryTag,
                                                redelivered,
                                                exchange,
                                                routingKey,
                                                properties,
                                                body);
                }
        }
}
