// Stand-in for the chat server: TCP on 127.0.0.1, frames of a 4-byte little-endian length (the 4 bytes included)
// and UTF-8 JSON. It relays ChatClient's messages to the users of the same public channel, guild, or to the
// whispered name (or an Error "Chat_NotOnline" back when nobody of that name is connected), as {type (a ChatType
// name), sender, target, msg, time}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LitJson;

namespace GameServer
{
    public class ChatServer
    {
        const int MaxUsersPerChannel = 100;

        class User
        {
            public System.Net.Sockets.TcpClient client;
            public string name;
            public int channel = 1;
            public string guild;
        }

        readonly int port;
        readonly List<User> users = new List<User>();
        TcpListener listener;

        public ChatServer(int port)
        {
            this.port = port;
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(Accept);
        }

        public void Stop()
        {
            listener.Stop();
            lock (users)
            {
                users.ForEach(u => u.client.Close());
                users.Clear();
            }
        }

        async Task Accept()
        {
            while (true)
            {
                System.Net.Sockets.TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;     // stopped
                }
                User user = new User { client = client };
                lock (users)
                    users.Add(user);
                _ = Task.Run(() => Serve(user));
            }
        }

        void Serve(User user)
        {
            try
            {
                Stream stream = user.client.GetStream();
                byte[] header = new byte[4];
                while (true)
                {
                    stream.ReadExactly(header);
                    byte[] body = new byte[BitConverter.ToInt32(header, 0) - 4];
                    stream.ReadExactly(body);
                    JsonData message = JsonMapper.ToObject(Encoding.UTF8.GetString(body));
                    lock (users)
                        Relay(user, message);
                }
            }
            catch (Exception)
            {
                // disconnected
            }
            lock (users)
                users.Remove(user);
            user.client.Close();
        }

        void Relay(User user, JsonData message)
        {
            string text = message.OptString("msg", string.Empty);
            switch (message.OptString("type", string.Empty))
            {
                case "setAuth":
                    user.name = message.OptString("name", string.Empty);
                    Send(user, Message(ChatType.EnterUser, user, user.channel.ToString(), users.FindAll(u => u.channel == user.channel).Count));
                    break;
                case "changePublicChannel":
                    user.channel = message.OptInt("channelId", 1);
                    Send(user, Message(ChatType.EnterUser, user, user.channel.ToString(), users.FindAll(u => u.channel == user.channel).Count));
                    break;
                case "chatToPublic":
                    users.FindAll(u => u.channel == user.channel).ForEach(u => Send(u, Message(ChatType.ChatToPublic, user, text)));
                    break;
                case "brag":
                    users.ForEach(u => Send(u, Message(ChatType.Brag, user, text)));
                    break;
                case "chatToGuild":
                    if (user.guild != null)
                        users.FindAll(u => u.guild == user.guild).ForEach(u => Send(u, Message(ChatType.ChatToGuild, user, text)));
                    break;
                case "whisper":
                    JsonData whisper = Message(ChatType.Whisper, user, text);
                    whisper["target"] = message.OptString("target", string.Empty);
                    if (!users.Exists(u => u.name == (string)whisper["target"]))
                        Send(user, Message(ChatType.Error, user, "Chat_NotOnline"));      // a string resource key
                    else
                        users.FindAll(u => u == user || u.name == (string)whisper["target"]).ForEach(u => Send(u, whisper));
                    break;
                case "enterGuildChannel":
                    user.guild = message.OptString("guildName", null);
                    Send(user, Message(ChatType.EnterGuildChannel, user, user.guild, users.FindAll(u => u.guild == user.guild).Count));
                    break;
                case "leaveGuildChannel":
                    user.guild = null;
                    Send(user, Message(ChatType.LeaveGuildChannel, user, string.Empty));
                    break;
                case "getusercount":
                    Send(user, Message(ChatType.GetUserCount, user, users.Count.ToString()));
                    break;
            }
        }

        static JsonData Message(ChatType type, User sender, string msg, int curUser = 0)
        {
            JsonData message = new JsonData();
            message["type"] = type.ToString();
            message["sender"] = sender.name;
            message["msg"] = msg;
            message["time"] = TimeUtil.GetCurrentTick();
            message["curUser"] = curUser;
            message["maxUser"] = MaxUsersPerChannel;
            return message;
        }

        static void Send(User user, JsonData message)
        {
            byte[] body = Encoding.UTF8.GetBytes(message.ToJson());
            byte[] frame = new byte[body.Length + 4];
            BitConverter.GetBytes(frame.Length).CopyTo(frame, 0);
            body.CopyTo(frame, 4);
            try
            {
                user.client.GetStream().Write(frame, 0, frame.Length);
            }
            catch (Exception)
            {
                // gone; its reader removes it
            }
        }
    }
}
