/*
 * Registers event receivers by Type. The shorter Add passes Default synchronization to the longer
 * one. The longer one skips any existing registration of the same class and event type, and
 * otherwise creates, fills in and saves a new definition.
 */
using System;
using Microsoft.SharePoint;

namespace Prirolin.SharePoint
{
	public static class SPEventReceiverDefinitionCollectionExtensions
	{
		public static void Add(this SPEventReceiverDefinitionCollection collection, SPEventReceiverType eventType, Type receiver, int sequenceNumber)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			if (receiver == null)
			{
				throw new ArgumentNullException("receiver");
			}

			collection.Add(eventType, receiver, sequenceNumber, SPEventReceiverSynchronization.Default);
		}

		public static void Add(this SPEventReceiverDefinitionCollection collection, SPEventReceiverType eventType, Type receiver, int sequenceNumber, SPEventReceiverSynchronization synchronization)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			if (receiver == null)
			{
				throw new ArgumentNullException("receiver");
			}

			// Numbers under 10000 are shifted up by 10000, so 50 becomes 10050, while 12000 stays
			// 12000.
			int sequenceNum = sequenceNumber < 10000 ? sequenceNumber + 10000 : sequenceNumber;

			// there is an existing type match, return
			foreach (SPEventReceiverDefinition existingDefinition in collection)
			{
				// Only the class name and event type are compared, so an existing entry with
				// another sequence number or synchronization is left unchanged.
				if (existingDefinition.Class == receiver.FullName && existingDefinition.Type == eventType)
				{
					return;
				}
			}

            SPEventReceiverDefinition definition = collection.Add();
			definition.Assembly = receiver.Assembly.FullName;
			definition.Class = receiver.FullName;
			definition.Type = eventType;
			definition.SequenceNumber = sequenceNum;
			definition.Synchronization = synchronization;
			definition.Update();
		}
	}
}
