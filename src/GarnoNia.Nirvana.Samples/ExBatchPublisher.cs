/*
 * Reads a realm name, two boolean flags and any number of destination names from the command line,
 * opens a session, and publishes numbered messages in batches until the user enters "q". In
 * broadcast mode, a batch created over all destinations sends one shared message per round.
 * Otherwise, a batch created with no destinations sends a separate message to each name. Every
 * round ends with Execute(true) before the next console line is read.
 */
using System;
using GarnoNia.Nirvana;

namespace GarnoNia.Nirvana.Samples
{
    class ExBatchPublisher
    {
        private string realmName;

        public ExBatchPublisher(string[] args)
        {
            // Any arguments after the third are destinations, so exactly three arguments gives an
            // empty destination list.
            if (args.Length < 3)
            {
                Console.WriteLine("realm name and boolean flags indicating:");
                Console.WriteLine("1) Topics or Queues required");
                Console.WriteLine("2) whether to broadcast an identical message to all Topics/Queues");

                Environment.Exit(2);
            }

            realmName = args[0];
            // Boolean.Parse accepts only "true" or "false", in any case, and throws
            // FormatException otherwise.
            bool isTopics = Boolean.Parse(args[1]);
            bool broadcastToAll = Boolean.Parse(args[2]);

            string[] destinations = new string[args.Length - 3];
            Array.Copy(args, 3, destinations, 0, args.Length - 3);
            start(destinations, isTopics, broadcastToAll);
        }

        private void start(string[] destinations, bool isTopics, bool broadcastToAll)
        {
            Session session = new Session(realmName);
            session.Initialize();
            Console.WriteLine("Initialized...");

            if (broadcastToAll)
            {
                IBatch batchPublisher = isTopics ? session.Topics.CreateBatch(destinations) :
                    session.Queues.CreateBatch(destinations);
                int count = 0;
                String content;
                do
                {
                    content = "Message: " + count;
                    batchPublisher.Send(new Message(content, new byte[0]));
                    Console.WriteLine("Sent Message : " + content);
                    count++;
                    // The first round runs before any input is read; each later round runs after a
                    // console line other than "q".
                    batchPublisher.Execute(true);

                } while (!Console.ReadLine().Equals("q"));
            }
            else
            {
                IBatch batchPublisher = isTopics ? session.Topics.CreateBatch(null) : session.Queues.CreateBatch(null);
                int count = 0;
                do
                {
                    // With destinations {"a","b"}, round 0 sends "a : 0" and "b : 0", because
                    // count advances once per round.
                    for (int i = 0; i < destinations.Length; i++)
                    {
                        String content = destinations[i] + " : " + count;
                        batchPublisher.Send(destinations[i], new Message(content, new byte[0]));
                        Console.WriteLine("Sent Message : " + content);
                    }
                    count++;
                    batchPublisher.Execute(true);
                } while (!Console.ReadLine().Equals("q"));
            }
            session.Dispose();
        }

        static void Main(string[] args)
        {
            new ExBatchPublisher(args);
        }
    }
}
