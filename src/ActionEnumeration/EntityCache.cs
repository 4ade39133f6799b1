/*
 * Keeps named buckets of entities and string properties for the program-wide single instance, and
 * empties all of them whenever the current file changes. Callers add entities or set properties
 * under a key, and the bucket is created on first use. Each bucket subscribes to the Deleted event
 * of its entities and drops an entity when it is deleted from a non-link collection. Reads for a
 * missing key return an empty array or "".
 */
using System;
using System.Collections.Generic;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
	public sealed class EntityCache
	{
		private Dictionary<string, EntityBucket> buckets = new Dictionary<string, EntityBucket>();

		private EntityCache()
		{
			// The single instance subscribes once, so cached entities never outlive the file they
			// came from.
			Tordaza.BowTieXP.Config.Inst.CurrentFileChanged += new EventHandler(OnCurrentFileChanged);
		}

        private static EntityCache instance = new EntityCache();
		public static EntityCache Instance {
			get{return instance;}
		}

		private void OnCurrentFileChanged(object sender,EventArgs e)
		{
			ClearAll();
		}

        private void ClearAll() {
            // Buckets are cleared before the dictionary is dropped so their Deleted handlers are
            // detached.
            foreach(EntityBucket p in buckets.Values) p.Clear();
            buckets.Clear();
        }

		public void AddEntity(string key,Entity entity)
		{
			if(!buckets.ContainsKey(key))
				buckets.Add(key,new EntityBucket());
			buckets[key].AddEntity(entity);
		}

        public void Clear(string key)
		{
			if(buckets.ContainsKey(key))
                buckets[key].Clear();
		}

        public void RemoveEntities(string key) {
            if(buckets.ContainsKey(key))
                buckets[key].RemoveAllEntities();
        }

        public void ClearProperties(string key) {
            if(buckets.ContainsKey(key))
                buckets[key].ClearProperties();
        }

        public void SetProperty(string key,string propertyName,string propertyValue) {
            if(!buckets.ContainsKey(key))
				buckets.Add(key,new EntityBucket());
			// Setting a property overwrites any earlier value under the same name.
			buckets[key].properties[propertyName] = propertyValue;
        }

		public Entity[] GetEntities(string bucketKey)
		{
			if(buckets.ContainsKey(bucketKey)) {
                EntityBucket p = buckets[bucketKey];
                // A copy is returned, so callers cannot change the bucket's list.
                return p.entities.ToArray();
            }
			return new Entity[0];
		}

		public string GetProperty(string bucketKey,string propertyName)
		{ 
			if(buckets.ContainsKey(bucketKey)) {
                EntityBucket p = buckets[bucketKey];
                if(p.properties.ContainsKey(propertyName)) return p.properties[propertyName];
				return "";
			}
			return "";
		}

        private sealed class EntityBucket
        {
            public List<Entity> entities = new List<Entity>();
		    public Dictionary<string, string> properties = new Dictionary<string, string>();

            public void AddEntity(Entity entity) {
                // Adding the same entity twice stores it twice and subscribes twice; each removal
                // undoes one of each.
                entity.Deleted += new EntityDeletedEventHandler(OnEntityDeleted);
				entities.Add(entity);
            }

		    public void RemoveEntity(Entity entity) {
                // The handler is detached only when an entry was actually removed, which keeps
                // subscriptions matched to list entries.
                if(entities.Remove(entity))
                    entity.Deleted -= new EntityDeletedEventHandler(OnEntityDeleted);
            }

		    public void OnEntityDeleted(object sender,EntityDeletedEventArgs e) {
				// Deletions from link collections are ignored, so an entity stays cached when only
				// a link to it is removed.
				if(!Entity.IsLinkCollection(e.Collection))
					RemoveEntity(e.DeletedEntity);
            }

            public void Clear() {
                RemoveAllEntities();
                ClearProperties();
            }

            public void RemoveAllEntities() {
                // Iterating over a copy is needed because RemoveEntity changes entities during the
                // loop.
                List<Entity> l = new List<Entity>();
                l.AddRange(entities);
                foreach(Entity p in l) RemoveEntity(p);
            }

            public void ClearProperties() {
                properties.Clear();
            }
        }
	}

}
