using System;
using System.Collections.Generic;
using Google.ProtocolBuffers;

namespace CyvoRio
{
    /// <summary>
    /// Message Handler Function\Dictionary Collection\Regist\Unregist\Find Function
    /// </summary>
    public class NetHandlerRegistry
    {
        Dictionary<string, Delegate> protoFuncs = new Dictionary<string, Delegate>();

        ///
        /// Constructor function
        /// 
        public NetHandlerRegistry()
        {
        }

        /// <summary>
        /// Singles this instance.
        /// </summary>
        /// <returns>The instance.</returns>
        static NetHandlerRegistry instance = null;

        public static NetHandlerRegistry Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NetHandlerRegistry();
                }
                return instance;
            }
        }

        /// <summary>
        /// Regist the specified handler, T n-class of the message proto_name
        /// </summary>
        /// <param name="handler">Handler.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public void RegistHandler<T>(Handler<T> handler)
        {
            // The key is the type name of the handler's second parameter, so handlers for
            // same-named message types in different namespaces share one entry. A handler whose
            // method has fewer than two parameters throws here.
            Type tmpType = handler.Method.GetParameters()[1].ParameterType;

            if (protoFuncs.ContainsKey(tmpType.Name))
            {
                // Removing before combining keeps a handler registered twice from being invoked
                // twice per message.
                protoFuncs[tmpType.Name] = Delegate.Remove(protoFuncs[tmpType.Name], handler);
                protoFuncs[tmpType.Name] = Delegate.Combine(protoFuncs[tmpType.Name], handler);
            }
            else
            {
                protoFuncs.Add(tmpType.Name, handler);
            }
        }

        /// <summary>
        /// Unregists the handler.
        /// </summary>
        /// <param name="handler">Handler.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public void UnregistHandler<T>(Handler<T> handler)
        {
            Type tmpType = handler.Method.GetParameters()[1].ParameterType;

            if (protoFuncs.ContainsKey(tmpType.Name))
            {
                // Removing the last handler leaves the key mapped to null, so later lookups return
                // null rather than a missing key.
                protoFuncs[tmpType.Name] = Delegate.Remove(protoFuncs[tmpType.Name], handler);
            }
        }

        /// <summary>
        /// Finds the handler.
        /// </summary>
        /// <returns>The handler.</returns>
        /// <param name="msgName">Message name.</param>
        public Delegate FindHandler(string msgName)
        {
            if (protoFuncs.ContainsKey(msgName))
            {
                return protoFuncs[msgName];
            }

            return null;
        }

        /// <summary>
        /// Processs the msg.
        /// </summary>
        /// <param name="peerId">Peer identifier.</param>
        /// <param name="msg">Message.</param>
        public void ProcessMsg(string peerId, IMessageLite msg)
        {
            // Lookup uses the runtime type's short name, which must match the name used at
            // registration.
            string msgName = msg.GetType().Name;

            Delegate handler = NetHandlerRegistry.Instance.FindHandler(msgName);

            if (handler == null)
            {
                return;
            }

            Delegate[] handlerArr = handler.GetInvocationList();
            if (handlerArr == null || handlerArr.Length < 1)
            {
                return;
            }

            foreach (Delegate del in handlerArr)
            {
                // DynamicInvoke goes through reflection and wraps any exception a handler throws,
                // and a throwing handler stops the remaining handlers from running for this
                // message.
                del.DynamicInvoke(peerId, msg);
            }
        }
    }
}
