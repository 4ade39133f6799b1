/*
 * Tracks case file entities by guid, and keeps a second lookup from register key to entities for
 * each entity type that provides a key. Register, Unregister and ChangeGuid keep both lookups in
 * step as entities are added, removed or given a new guid. When an entity's key may have changed,
 * Reindex moves it to its new key. RebuildEntities refiles a whole type and then raises Rebuilt.
 */
using System;
using System.Collections.Generic;

using Tordaza.BowTieXP.Data;
using System.Linq;

namespace Tordaza.BowTieXP.Notifications
{
	/// <summary>
	/// Dictionaries indexed by guid, and then indexed further by key for entities implementing IRegisterKeyProvider.
	/// </summary>
	internal class EntityRegister
	{
		private Dictionary<Guid, Entity> entitiesByGuid;
		/// <summary>
		/// Per keyed type, register key to every entity sharing that key; a list is removed once it
		/// becomes empty.
		/// </summary>
		private Dictionary<Type, Dictionary<string, List<Entity>>> keyIndexes;
		/// <summary>
		/// Matched by exact runtime type, so a subclass is indexed only if it is itself listed in
		/// Entity.AllEntityTypes.
		/// </summary>
		private List<Type> keyedTypes;

		public EntityRegister()
		{
			Initialize();
			Clear();
		} // EntityRegister

		private void Initialize()
		{
			entitiesByGuid = new Dictionary<Guid, Entity>();
			keyedTypes = new List<Type>();
			keyIndexes = new Dictionary<Type, Dictionary<string, List<Entity>>>();
			foreach (Type type in Entity.AllEntityTypes)
			{
				if (typeof(IRegisterKeyProvider).IsAssignableFrom(type))
				{
					keyedTypes.Add(type);
					Dictionary<string, List<Entity>> keyIndex = new Dictionary<string, List<Entity>>();
					keyIndexes.Add(type, keyIndex);
				} // if
			} // foreach
		} // Initialize

		internal bool IsIndexed(Entity entity)
		{
			return IsIndexed(entity.GetType());
		} // IsIndexed

		private bool IsIndexed(Type type)
		{
			return keyedTypes.Contains(type);
		} // IsIndexed

		private void Clear()
		{
			entitiesByGuid.Clear();
			foreach (Type type in keyIndexes.Keys)
			{
				keyIndexes[type].Clear();
			} // foreach
		} // Clear

		internal event EntityRegisterRebuiltHandler Rebuilt;

		private void OnRebuilt(Type type)
		{
			if (Rebuilt != null)
			{
				EntityRegisterRebuiltEventArgs args = new EntityRegisterRebuiltEventArgs(type);
				Rebuilt(this, args);
			} // if
		} // OnRebuilt

		/// <summary>
		/// Only valid for a keyed type, otherwise the dictionary lookup throws; entities are
		/// collected first because Register writes back into the index being cleared.
		/// </summary>
		internal void RebuildEntities(Type type)
		{
			List<Entity> entities = new List<Entity>();
			Dictionary<string, List<Entity>> keyIndex = keyIndexes[type];
			foreach (string key in keyIndex.Keys)
				entities.AddRange(keyIndex[key]);
			keyIndex.Clear();
			foreach (Entity existing in entities)
				Register(existing);
			OnRebuilt(type);
		} // RebuildEntities

		/// <summary>
		/// Registering an entity twice replaces its guid entry but adds it to its key list a second
		/// time.
		/// </summary>
		internal void Register(Entity entity)
		{
			entitiesByGuid[entity.Guid] = entity;
			if (!IsIndexed(entity))
				return;
			Type type = entity.GetType();
			Dictionary<string, List<Entity>> keyIndex = keyIndexes[type];
			string key = ((IRegisterKeyProvider)entity).GetRegisterKey();
			List<Entity> sameKeyEntities = null;
			if (!keyIndex.TryGetValue(key, out sameKeyEntities))
			{
				sameKeyEntities = new List<Entity>();
				keyIndex.Add(key, sameKeyEntities);
			} // if
			sameKeyEntities.Add(entity);
		} // Register

		/// <summary>
		/// Only moves the register entry; the entity's own Guid is left for the caller to change,
		/// and key lists need no update since they are keyed by register key.
		/// </summary>
		internal void ChangeGuid(Entity changedEntity, Guid newGuid)
		{
			if (changedEntity == null)
				return;
			Guid guid = changedEntity.Guid;
			// Containers are moved without checks, replacing any entity already under newGuid.
			if (changedEntity is ContainerEntity)
			{
				entitiesByGuid.Remove(guid);
				entitiesByGuid[newGuid] = (ContainerEntity)changedEntity;
				return;
			} // if
			else
			{
				// Ordinary entities are ignored while their case file is deserializing or when
				// they sit outside the case file tree.
				if (changedEntity.OwningBowTieCaseFile.IsDeserializing)
					return;
				if (!changedEntity.IsPartOfCaseFileTree)
					return;
				Entity existing;
				if (entitiesByGuid.TryGetValue(guid, out existing))
				{
					if (existing != changedEntity)
						throw new ArgumentException("EntityRegister old guid error");
					if (entitiesByGuid.ContainsKey(newGuid))
						throw new ArgumentException("EntityRegister contains new guid already");
					entitiesByGuid.Remove(guid);
					entitiesByGuid[newGuid] = existing;
				} // if
				else
					throw new ArgumentException("Entity not registered");
			} // else
		} // ChangeGuid

		/// <summary>
		/// Returns true only if the entity was found in its key list; the guid entry is dropped
		/// even for unkeyed types, which return false.
		/// </summary>
		internal bool Unregister(Entity entity)
		{
			entitiesByGuid.Remove(entity.Guid);
			if (!IsIndexed(entity))
				return false;
			Type type = entity.GetType();
			{
				Dictionary<string, List<Entity>> keyIndex = keyIndexes[type];
				string key = ((IRegisterKeyProvider)entity).GetRegisterKey();
				List<Entity> sameKeyEntities;
				if (keyIndex.TryGetValue(key, out sameKeyEntities))
				{
					bool removed = sameKeyEntities.Remove(entity);
					if (sameKeyEntities.Count == 0)
						keyIndex.Remove(key);
					return removed;
				} // if
				else
					return false;
			}
		} // Unregister

		internal void Reindex(Entity entity)
		{
			if (!IsIndexed(entity))
				// Doesn't need updating
				return;
			Type type = entity.GetType();
			Dictionary<string, List<Entity>> keyIndex = keyIndexes[type];
			string currentKey = ((IRegisterKeyProvider)entity).GetRegisterKey();
			// Already filed under its current key, so nothing to move.
			if (keyIndex.ContainsKey(currentKey) && keyIndex[currentKey].Contains(entity))
				return;
			bool removedAndReadded = false;
			foreach (string oldKey in keyIndex.Keys)
			{
				if (keyIndex[oldKey].Contains(entity))
				{
					// Remove it and re-add
					bool removedFromList = keyIndex[oldKey].Remove(entity);
					if (keyIndex[oldKey].Count == 0)
					{
						bool removed = keyIndex.Remove(oldKey);
					} // if
					removedAndReadded = true;
					// Leaving the loop right after Remove avoids enumerating Keys after the
					// dictionary was changed; an entity found under no key is not added.
					break;
				} // if
			} // foreach
			if (removedAndReadded)
				Register(entity);
		} // Reindex

		internal Dictionary<string, List<Entity>> GetKeyIndex(Type type)
		{
			return keyIndexes[type];
		} // GetKeyIndex

		/// <summary>
		/// Returns a copy, so callers can't alter the index; the entity's type must be keyed.
		/// </summary>
		public Entity[] GetSameKeyEntities(Entity entity)
		{
			Type type = entity.GetType();
			Dictionary<string, List<Entity>> keyIndex = keyIndexes[type];
			string key = ((IRegisterKeyProvider)entity).GetRegisterKey();
			List<Entity> sameKeyEntities;
			if (keyIndex.TryGetValue(key, out sameKeyEntities))
				return sameKeyEntities.ToArray();
			else
				return new Entity[0];
		} // GetSameKeyEntities

		internal Entity[] GetEntities(IEnumerable<Guid> guids, IEnumerable<Type> types = null)
		{
			if (guids == null)
				return new Entity[0];
			// Null types means no filtering, but an empty type list matches nothing.
			if (types != null && !types.Any())
				return new Entity[0];
			List<Entity> result = new List<Entity>();
			foreach (Guid guid in guids)
			{
				Entity existing;
				if (entitiesByGuid.TryGetValue(guid, out existing))
				{
					// The type test is exact: with types = {Barrier}, a registered subclass of
					// Barrier is skipped, and unknown guids are silently left out.
					if (types != null && !types.Contains(existing.GetType()))
						continue;
					result.Add(existing);
				} // if
			} // foreach
			return result.ToArray();
		} // GetEntities
	} // EntityRegister
} // Tordaza.BowTieXP.Notifications
