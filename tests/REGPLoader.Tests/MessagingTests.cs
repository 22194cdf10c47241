using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using PRIDALIN.Messaging;
using Xunit;

namespace REGPLoader.Tests
{
    // fronty proti rabbitmq-server (stubs/rabbitmq-setup.sh) a statistikam na portu 5600 (stubs/queue-stats.sh)
    [Collection("messaging")]
    public class MessagingTests
    {
        static string NewName() { return "q" + Guid.NewGuid().ToString("N").Substring(0, 12); }

        static string Amqp(string name) { return "amqp://pridalin:pridalin@localhost/test?" + name; }

        static byte[] B(string s) { return Encoding.UTF8.GetBytes(s); }

        static string S(byte[] b) { return b == null ? null : Encoding.UTF8.GetString(b); }

        static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(100);
        }

        [Fact]
        public void QueueUriParsesUserPasswordVhostAndName()
        {
            QueueURI u = new QueueURI("amqp://user:pa:ss@server.example/vhost1?queue.1");
            Assert.Equal(new[] { "amqp", "server.example", "vhost1", "queue.1", "user", "pa:ss" }, new[] { u.Scheme, u.Host, u.VirtualHost, u.Name, u.UserName, u.Password });
            Assert.False(u.IsLoopback);
            u = new QueueURI("msmq://localhost/?test");
            Assert.Equal("", u.Password);
            Assert.True(u.IsLoopback);
            Assert.Equal(SQueue.eProtocol.msmq, SQueue.GetProtocol(u));
        }

        [Fact]
        public void AmqpQueueSendReceivePurgeDeleteAndStatistics()
        {
            string name = NewName(), uri = Amqp(name);
            SQueue.Create(uri);
            SQueue snd = new SQueue(uri, QueueAccesMode.Send);
            SQueue rcv = new SQueue(uri, QueueAccesMode.Receive);
            try
            {
                snd.Send(B("raw"));
                snd.Send(new Point2 { X = 7 });
                snd.Send(new object[] { new Point2 { X = 8 }, "not serializable", new Point2 { X = 9 } });
                WaitFor(() => snd.GetMessagesCount() == 4);
                Assert.Equal(4, snd.GetMessagesCount());
                SQueue.sQueueInfo info = SQueue.GetQueuesInfo("localhost").Single(i => i.Name == name);
                Assert.Equal(4, info.Messages);
                Assert.True(info.MemoryUsage > 0);

                Assert.Equal("raw", S(rcv.Receive()));
                int count;
                Assert.Equal(new Point2 { X = 7 }.Serialize(), rcv.Receive(out count));
                Assert.Equal(2, count);
                Assert.Equal(2, rcv.Purge());
                Assert.Null(rcv.Receive(out count));
                Assert.Equal(0, count);

                Exception e = Assert.Throws<Exception>(() => rcv.Send(B("x")));
                Assert.Equal("Call Send() on Message Queue opened only for reading", e.Message);
                Assert.Throws<Exception>(() => snd.Receive());
                Assert.Throws<Exception>(() => snd.ReceiveStart());
            }
            finally
            {
                snd.Dispose();
                rcv.Dispose();
            }
            Assert.Equal(0, SQueue.Delete(uri));
            Assert.DoesNotContain(SQueue.GetQueuesInfo("localhost"), i => i.Name == name);
        }

        static void ReceiveStartStop(string uri, bool sendAfterStop)
        {
            SQueue.Create(uri);
            List<string> got = new List<string>();
            SQueue q = new SQueue(uri, QueueAccesMode.SendAndReceive);
            try
            {
                q.MessageReceived += (sender, tag, dtag, redelivered, exchange, key, body) => { lock (got) got.Add(S(body)); };
                q.ReceiveStart();
                for (int i = 0; i < 3; i++) q.Send(B("m" + i));
                WaitFor(() => got.Count == 3);
                Assert.Equal(new[] { "m0", "m1", "m2" }, got);
                q.ReceiveStop();
                if (sendAfterStop)
                {
                    q.Send(B("after stop"));
                    Thread.Sleep(500);
                    Assert.Equal(3, got.Count);
                    Assert.Equal("after stop", S(q.Receive()));
                }
            }
            finally
            {
                q.Dispose();
                SQueue.Delete(uri);
            }
        }

        [Fact]
        public void AmqpReceiveStartAndStop()
        {
            ReceiveStartStop(Amqp(NewName()), true);
        }

        [Fact]
        public void MsmqQueueOverMonoSystemMessaging()
        {
            string uri = "msmq://localhost/?" + NewName();
            SQueue.Create(uri);
            SQueue q = new SQueue(uri, QueueAccesMode.SendAndReceive);
            try
            {
                q.Send(B("first"));
                q.Send(new Point2 { X = 3 });
                Assert.Equal("first", S(q.Receive()));
                int count;
                Assert.Equal(new Point2 { X = 3 }.Serialize(), q.Receive(out count));
                Assert.Equal(-1, count);
                q.Send(B("purged"));
                Assert.Equal(-1, q.Purge());
                Assert.Equal(-1, q.GetMessagesCount()); // statistiky jen pro AMQP
            }
            finally
            {
                q.Dispose();
            }
            Assert.Equal(-1, SQueue.Delete(uri));
            ReceiveStartStop("msmq://localhost/?" + NewName(), false);

            // prijem bezi: telo, ktere neni pole bajtu, proces neukonci; Dispose bez ReceiveStop prijem zastavi
            string name = NewName();
            uri = "msmq://localhost/?" + name;
            SQueue.Create(uri);
            List<string> got = new List<string>();
            SQueue r = new SQueue(uri, QueueAccesMode.Receive);
            r.MessageReceived += (sender, tag, dtag, redelivered, exchange, key, body) => { lock (got) got.Add(S(body)); };
            r.ReceiveStart();
            System.Messaging.MessageQueue text = new System.Messaging.MessageQueue(@".\private$\" + name);
            text.Formatter = new System.Messaging.BinaryMessageFormatter();
            text.Send("text");
            SQueue s = new SQueue(uri, QueueAccesMode.SendAndReceive);
            s.Send(B("bytes"));
            WaitFor(() => got.Count == 1);
            Assert.Equal(new[] { "bytes" }, got);
            r.Dispose();
            Thread.Sleep(1500);
            s.Send(B("after dispose"));
            Thread.Sleep(1500);
            Assert.Single(got);
            Assert.Equal("after dispose", S(s.Receive()));
            s.Dispose();
            SQueue.Delete(uri);
        }

        [Fact]
        public void MsmqBodyThatIsNotAByteArrayIsRefused()
        {
            System.Messaging.Message msg = new System.Messaging.Message();
            msg.Formatter = new System.Messaging.BinaryMessageFormatter();
            msg.Formatter.Write(msg, "text");
            MethodInfo read = typeof(SQueue).GetMethod("ReadBinaryBody", BindingFlags.Static | BindingFlags.NonPublic);
            Exception e = Record.Exception(() => read.Invoke(null, new object[] { msg }));
            Assert.IsType<System.Runtime.Serialization.SerializationException>(e is TargetInvocationException ? e.InnerException : e);

        }

        [Fact]
        public void ClientCreatesSendsReceivesPurgesAndDeletes()
        {
            string name = NewName();
            Client c = new Client();
            c.Connect("localhost", "test", "pridalin", "pridalin");
            try
            {
                c.SQueueCreate(name);
                c.Send(name, B("a"));
                c.Send(name, B("b"));
                c.Send(name, B("c"));
                Assert.Equal("a", S(c.Receive(name)));
                uint count;
                Assert.Equal("b", S(c.Receive(name, out count)));
                Assert.Equal(1u, count);
                Assert.Equal(1u, c.QueuePurge(name));
                Assert.Null(c.Receive(name, out count));
                Assert.Equal(0u, c.SQueueDelete(name));

                SQueue.Create(name, c);
                SQueue q = new SQueue(Amqp(name), QueueAccesMode.Send);
                q.Send(B("via SQueue"));
                q.Dispose();
                Assert.Equal("via SQueue", S(c.Receive(name)));
                Assert.Equal(0u, SQueue.Delete(name, c));
            }
            finally
            {
                c.Close();
            }
        }

        [Fact]
        public void ConsoleProgramSendsAndReceivesTenMessages()
        {
            SQueue.Create("msmq://localhost/?test");
            // zbytky drivejsich behu pryc; na cistem serveru frontu zalozi teprve odeslani
            SQueue old = new SQueue("msmq://localhost/?test", QueueAccesMode.SendAndReceive);
            old.Send(B("old"));
            old.Purge();
            old.Dispose();
            Process p = Process.Start(new ProcessStartInfo("mono", "--assembly-loader=strict TestsPRIDALIN.Messaging.exe")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            List<string> lines = new List<string>();
            p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            p.BeginOutputReadLine();
            Func<string, int> count = prefix => { lock (lines) return lines.Count(l => l.StartsWith(prefix)); };
            try
            {
                WaitFor(() => count("Fronta: Zprava") == 10);
                lock (lines)
                {
                    Assert.Contains(lines, l => l.StartsWith("Odeslano"));
                    Assert.Equal(Enumerable.Range(0, 10).Select(i => "Fronta: Zprava " + i), lines.Where(l => l.StartsWith("Fronta")));
                }
                p.StandardInput.WriteLine(); // stop
                p.StandardInput.WriteLine(); // start
                Thread.Sleep(500);
                Assert.Equal(1, count("Dispose")); // odesilaci fronta
                p.StandardInput.WriteLine(); // konec: prijimaci fronta uvolnena
                WaitFor(() => count("Dispose") == 2);
                Assert.Equal(2, count("Dispose"));
            }
            finally
            {
                // Mono System.Messaging (RabbitMQ) drzi sva spojeni v poolu: proces po konci Main nekonci sam
                if (!p.HasExited) p.Kill();
            }
        }
    }
}
