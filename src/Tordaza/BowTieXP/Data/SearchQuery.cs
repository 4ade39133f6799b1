/*
 * Plain settable containers describing a text search and its outcome: SearchQuery holds the
 * pattern, the entities to search and flags choosing which parts to look in, TextMatchOptions
 * holds case and whole-word matching, and SearchResult pairs a query with its matches. None of
 * these classes searches or validates anything itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web.UI;
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Data
{
    public class SearchQuery
    {
        /// <summary>
        /// Options is the only member given a non-null default; every other reference starts null
        /// and every flag starts false.
        /// </summary>
        public SearchQuery() { Options = new TextMatchOptions(); }

        private string pattern;
        private ICollection<Entity> entities;
        private bool verbatim;
        private TextMatchOptions options;
        
        private bool textPropertiesOnly;
        private bool includeProperties;
        private bool includeUserData;
        private bool includeLinks;
        private bool includeTypeName;
        private bool recurse;
        private Type entityType;
        private string fieldName;
        private ICollection<Type> ignoreTypes;

        public string Pattern { get => pattern; set => pattern = value; }

        public ICollection<Entity> Entities { get => entities; set => entities = value; }

        public bool Verbatim { get => verbatim; set => verbatim = value; }

        public TextMatchOptions Options { get => options; set => options = value; }

        public bool TextPropertiesOnly { get => textPropertiesOnly; set => textPropertiesOnly = value; }

        public bool IncludeProperties { get => includeProperties; set => includeProperties = value; }

        public bool IncludeUserData { get => includeUserData; set => includeUserData = value; }

        public bool IncludeLinks { get => includeLinks; set => includeLinks = value; }

        public bool IncludeTypeName { get => includeTypeName; set => includeTypeName = value; }

        public bool Recurse { get => recurse; set => recurse = value; }

        public Type EntityType { get => entityType; set => entityType = value; }

        public string FieldName { get => fieldName; set => fieldName = value; }

        public ICollection<Type> IgnoreTypes { get => ignoreTypes; set => ignoreTypes = value; }
    }

    /// <summary>
    /// Both matching flags default to false until set.
    /// </summary>
    public class TextMatchOptions
    {
        private bool matchCase;
        private bool wholeWord;

        public bool MatchCase { get => matchCase; set => matchCase = value; }
        public bool WholeWord { get => wholeWord; set => wholeWord = value; }
    }

    /// <summary>
    /// Query and Matches both start null until assigned.
    /// </summary>
    public class SearchResult
    {
        private SearchQuery query;
        private EntityMatch[] matches;

        public SearchQuery Query { get => query; set => query = value; }

        public EntityMatch[] Matches { get => matches; set => matches = value; }
    }
}
