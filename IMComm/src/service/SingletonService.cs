/*
 * Keeps one process-wide service that owns the running FenvovioIMClientBase. getInstance creates
 * it lazily with double-checked locking on a volatile field. startFenvovioIMClient stops any
 * running client and starts a new one for the given IMSession. onDestroy stops the client and then
 * calls MessageDispatcher.init. The constructor is public, so an instance made with new has its
 * own client field apart from the shared one.
 */
using System;
using IMComm.client;

namespace IMComm.service
{
    public class SingletonService
    {
        public static SingletonService getInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    // Re-checked inside the lock so two threads that both saw null cannot each
                    // create an instance; volatile makes the finished object visible to other
                    // threads.
                    if (_instance == null)
                    {
                        _instance = new SingletonService();
                    }
                }
            }
            return _instance;
        }
        public SingletonService(){
            
        }
        private static volatile SingletonService _instance = null;
        private static readonly object lockHelper = new object();

        public void startFenvovioIMClient(IMSession session)
        {
            try
            {
                FenvovioIMClientBase tmpClient = client;
                if (client != null)
                {
                    client.stop();
                    client = null;
                }
                // If the constructor or start throws, client is already null and the new client is
                // not kept. The service then has no client, and only the message is printed.
                tmpClient = new FenvovioIMClientBase(session);
                tmpClient.start();
                client = tmpClient;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private FenvovioIMClientBase client;

        private void stopClient()
        {
            FenvovioIMClientBase tmp = client;
            if (tmp != null)
            {
                try
                {
                    tmp.stop();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                client = null;
            }
            Console.WriteLine("Push client  stop...");

        }

        private void stopService()
        {
            FenvovioIMClientBase tmp = client;
            if (tmp != null)
            {
                try
                {
                    tmp.stop();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                // Cleared even when stop threw, so the next start always begins from a fresh
                // client.
                client = null;
            }
            // Runs even when no client was running.
            MessageDispatcher.init();
            Console.WriteLine("PushMessageService stop...");
        }

        public void onDestroy()
        {
            stopService();
        }
    }
}
