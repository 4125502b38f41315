// Stand-in for the GarnoNia.Nirvana client and its realm server, which can't be had here.
// A realm is a folder, each topic or queue a file in it, and each delivered message a line of that file.
using System;
using System.Collections.Generic;
using System.IO;

namespace GarnoNia.Nirvana
{
    public class Session : IDisposable
    {
        private string realmName;

        public Session(string realmName)
        {
            this.realmName = realmName;
        }

        public Destinations Topics { get; private set; }

        public Destinations Queues { get; private set; }

        public void Initialize()
        {
            Topics = new Destinations(Directory.CreateDirectory(Path.Combine(realmName, "topics")).FullName);
            Queues = new Destinations(Directory.CreateDirectory(Path.Combine(realmName, "queues")).FullName);
        }

        public void Dispose()
        {
        }
    }

    public class Destinations
    {
        private string folder;

        internal Destinations(string folder)
        {
            this.folder = folder;
        }

        public IBatch CreateBatch(string[] destinations)
        {
            return new Batch(folder, destinations);
        }
    }

    public interface IBatch
    {
        void Send(Message message);

        void Send(string destination, Message message);

        void Execute(bool wait);
    }

    class Batch : IBatch
    {
        private string folder;
        private string[] destinations;
        private List<(string, Message)> pending = new List<(string, Message)>();

        public Batch(string folder, string[] destinations)
        {
            this.folder = folder;
            this.destinations = destinations;
        }

        public void Send(Message message)
        {
            foreach (string destination in destinations)
            {
                Send(destination, message);
            }
        }

        public void Send(string destination, Message message)
        {
            pending.Add((destination, message));
        }

        // Delivery here is done before Execute returns, so wait changes nothing.
        public void Execute(bool wait)
        {
            foreach ((string destination, Message message) in pending)
            {
                File.AppendAllText(Path.Combine(folder, Uri.EscapeDataString(destination)), message.Content + "\n");
            }
            pending.Clear();
        }
    }

    public class Message
    {
        public Message(string content, byte[] data)
        {
            Content = content;
        }

        internal string Content { get; }
    }
}
