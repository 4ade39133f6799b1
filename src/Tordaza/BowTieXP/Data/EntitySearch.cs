/*
 * Searches a tree of entities for a query and returns the matching entities ranked by score.
 * Search first asks QueryParser whether the pattern is a property-value query. If it is, the tree
 * is walked comparing one named property or user-data field against a value with an operator.
 * Otherwise the pattern becomes text terms and target GUIDs, which are looked for in string
 * properties, user data, linked entities and type descriptions. Every match is then scored and
 * sorted highest first, wrapped in a SearchResult, and linked back up to it. Reflected property
 * getters are cached per type in a shared dictionary guarded by a lock.
 */
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Notifications;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Tordaza.BowTieXP.Data
{
    public static class EntitySearch
    {
        #region Static Fields

        /// <summary>
        /// Accessors for searchable properties, keyed by concrete entity type and filled lazily by
        /// GetPropertyGetters. The dictionary is static and shared between callers, so it is only
        /// read or written while holding s_PropertyGettersLocker.
        /// </summary>
        private static Dictionary<Type, PropertyAccessor[]> s_PropertyGetters = new Dictionary<Type, PropertyAccessor[]>();
        private static object s_PropertyGettersLocker = new object();
        
        /// <summary>
        /// Floating-point and decimal criteria are parsed with invariant culture and
        /// NumberStyles.Any, so "1.5" means the same under every user culture, and signs, thousands
        /// separators, currency symbols and exponents are accepted.
        /// </summary>
        private static readonly IFormatProvider s_NumberFormat = CultureInfo.InvariantCulture.NumberFormat;
        private static readonly NumberStyles s_NumberStyles = NumberStyles.Any;

        #endregion

        #region Public Methods

        /// <summary>
        /// Entry point. Its result array is ordered by descending score, and each match in it
        /// points back to the result.
        /// </summary>
        public static SearchResult Search(SearchQuery query)
        {
            IEnumerable<string> terms;
            // Starts empty so that the property-value branch, which never reads GUIDs, needs no
            // value here.
            IEnumerable<Guid> targetGuids = new List<Guid>();
            List<EntityMatch> matches = new List<EntityMatch>();

            // A non-null result means the pattern names a property, an operator and a value. Such
            // a query bypasses term matching and every option except MatchCase, which is copied
            // onto the criteria.
            var queryPropCrit = QueryParser.ParseAsPropertyValueQuery(query.Pattern);
            if (queryPropCrit != null)
            {
                queryPropCrit.MatchCase = query.Options.MatchCase;
                foreach (Entity nextEntity in query.Entities)
                    Search(nextEntity, queryPropCrit, matches);
            }
            else
            {
                // Verbatim keeps the whole pattern as a single term; otherwise QueryParser splits
                // it. Terms and GUIDs are copied into lists because they are enumerated again for
                // every visited entity.
                if (query.Verbatim)
                    terms = new string[] { query.Pattern };
                else
                    terms = new List<string>(QueryParser.GetSearchTerms(query.Pattern));

                targetGuids = new List<Guid>(QueryParser.GetSearchGuids(query.Pattern));

                foreach (var nextEntity in query.Entities)
                    Search(nextEntity, query, terms, targetGuids, matches);
            }
            // Scores must be stored before sorting, because ScoreComparer only reads the Score
            // property.
            foreach (EntityMatch nextMatch in matches)
                nextMatch.Score = CalculateScore(nextMatch);
            matches.Sort(new ScoreComparer());
            var result = new SearchResult { Query = query, Matches = matches.ToArray() };

            // Runs after ToArray so every EntityMatch.Result refers to the finished result object.
            SetBackReferences(result);

            return result;
        }

        /// <summary>
        /// For each non-empty term, repeatedly calls IndexOf from the current offset and records
        /// every hit. With WholeWord set, a hit is kept only when both of its ends are at a word
        /// boundary. Example: text "Fire risk", term "fire", case ignored: hit at offset 0, start
        /// of text, and offset 4 is a space, so it is a whole word. In "bonfire" the same term is
        /// rejected under WholeWord because 'n' precedes it.
        /// </summary>
        public static StringMatch[] SearchText(string text, TextMatchOptions options, IEnumerable<string> terms)
        {
            var result = new List<StringMatch>();
            var comparison = (options.MatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
            foreach (string term in terms)
            {
                var searchText = term;
                if (string.IsNullOrEmpty(searchText))
                    continue;
                var matchOffset = 0;
                // Stops once the rest of the text is shorter than the term, which also keeps the
                // start offset passed to IndexOf within range.
                while (text.Length - matchOffset >= searchText.Length)
                {
                    matchOffset = text.IndexOf(searchText, matchOffset, comparison);
                    if (matchOffset == -1)
                        break;
                    // A boundary is the start or end of the text, whitespace or punctuation.
                    // Letters, digits and symbols such as '+' count as inside a word.
                    var atWordStart = (matchOffset == 0 || char.IsWhiteSpace(text[matchOffset - 1]) || char.IsPunctuation(text[matchOffset - 1]));
                    var endPos = matchOffset + searchText.Length;
                    var atWordEnd = (endPos == text.Length || char.IsWhiteSpace(text[endPos]) || char.IsPunctuation(text[endPos]));
                    // if search string is a whole string, then treat it as such
                    if (!options.WholeWord || ((options.WholeWord) && atWordStart && atWordEnd))
                        result.Add(new StringMatch(matchOffset, searchText.Length, searchText, atWordStart, atWordEnd));
                    // Advances past the whole hit, so hits of one term never overlap: term "aa" in
                    // "aaaa" gives offsets 0 and 2 only. Hits of different terms can still
                    // overlap.
                    matchOffset += searchText.Length;
                }
            }

            return result.ToArray();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Text and GUID search of one entity and, when Recurse is set, of its non-linked
        /// descendants. The first two returns skip unlicensed entities together with their whole
        /// subtree.
        /// </summary>
        private static void Search(Entity entity, SearchQuery query, IEnumerable<string> terms, IEnumerable<Guid> targetGuids, List<EntityMatch> matches)
        {
            if (!entity.IsLicensedType)
                return;
            if (entity is IncidentDiagram iDiag && !iDiag.IsMethodologyLicensed)
                return;

            bool ignoreEntity = false;
            // Ignored types are matched with IsAssignableFrom, so subclasses are ignored too. An
            // ignored entity is not matched itself, but its children are still visited below.
            if (query.IgnoreTypes != null)
            {
                var type = entity.GetType();
                if (query.IgnoreTypes.Any(x=>x.IsAssignableFrom(type)))
                    ignoreEntity = true;
            }
            if (!ignoreEntity)
            {
                // These returns also skip the entity's children. EntityType is compared exactly,
                // so a subclass of the requested type does not match.
                if (entity.IsNullValue)
                    return;
                if (query.EntityType != null && entity.GetType() != query.EntityType)
                    return;

                var propertyMatches = new List<PropertyMatch>();
                bool doesMatch = false;
                // An entity whose Guid appears in the pattern counts as a match even with no text
                // hits.
                foreach (var nextGuid in targetGuids)
                {
                    if (entity.Guid == nextGuid)
                    {
                        doesMatch = true;
                        break;
                    }
                }
                if (query.IncludeProperties) 
                    propertyMatches.AddRange(SearchEntityProperties(entity, query, terms));
                if (query.IncludeUserData) 
                    propertyMatches.AddRange(SearchUserData(entity, query, terms));

                var linkMatches = new List<LinkMatch>();
                if (!query.TextPropertiesOnly && query.IncludeLinks)
                    linkMatches.AddRange(SearchLinks(entity, query, terms));

                // Only property, user-data, link or GUID hits create a match. A type-description
                // hit on its own adds nothing and is only recorded on a match created for another
                // reason.
                if ((propertyMatches.Count > 0 || linkMatches.Count > 0) || doesMatch)
                {
                    bool matchesTypeDescription = MatchesTypeDescription(entity, query, terms);
                    var entityMatch = new EntityMatch(entity, propertyMatches.ToArray(), linkMatches.ToArray(), matchesTypeDescription, doesMatch);
                    matches.Add(entityMatch);
                }
            }
            if (query.Recurse)
            {
                // Only non-linked collections are descended into. Linked entities are searched by
                // their text in SearchLinks instead and never become matches of their own from
                // here.
                foreach (var nextNestedCollection in entity.GetNonLinkedChildCollections())
                    foreach (Entity nextNestedEntity in nextNestedCollection)
                        Search(nextNestedEntity, query, terms, targetGuids, matches);
            }
        }

        /// <summary>
        /// Searches the values of the type's cached searchable properties. Strings are searched
        /// directly. When TextPropertiesOnly is off, non-null entity values are searched through
        /// their Text. Values of any other type are skipped.
        /// </summary>
        private static IEnumerable<PropertyMatch> SearchEntityProperties(Entity entity, SearchQuery query, IEnumerable<string> terms)
        {
            var result = new List<PropertyMatch>();
            PropertyAccessor[] getters = GetPropertyGetters(entity.GetType());
            bool isQA = entity is QuestionAnswer;
            foreach (var nextGetter in getters)
            {
                string name = nextGetter.Name;
                // The AnswerValue property of QuestionAnswer entities is never searched.
                if (isQA && nextGetter.Name == "AnswerValue")
                    continue;
                object value = nextGetter.GetValue(entity);
                // FieldName restricts the search to properties whose name contains it, ignoring
                // case: "desc" selects "Description".
                if (!String.IsNullOrEmpty(query.FieldName) && name.IndexOf(query.FieldName, StringComparison.OrdinalIgnoreCase) < 0)
                    continue;
                if (value is string)
                {
                    StringMatch[] matches = SearchText((string)value, query.Options, terms);
                    if (matches.Length > 0)
                        result.Add(new PropertyMatch(name, matches, false));
                }
                else if (!query.TextPropertiesOnly)
                {
                    var ett = value as Entity;
                    if (ett != null && !ett.IsNullValue)
                    {
                        var matches = SearchText(ett.Text, query.Options, terms);
                        if (matches.Length > 0)
                            result.Add(new PropertyMatch(name, matches, false));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Searches the values of user-data keys in use, applying the same FieldName substring
        /// filter to the key names. Matches are flagged true as user data, so they are scored at
        /// half the weight of property matches.
        /// </summary>
        private static IEnumerable<PropertyMatch> SearchUserData(Entity entity, SearchQuery query, IEnumerable<string> terms)
        {
            // See if the given entity has user-defined data keys which match the pattern
            var result = new List<PropertyMatch>();
            foreach (string nextKey in entity.UserData.UsedKeys)
            {
                string fieldContents = entity.UserData[nextKey];
                if (!String.IsNullOrEmpty(query.FieldName) && nextKey.IndexOf(query.FieldName, StringComparison.OrdinalIgnoreCase) < 0)
                    continue;
                string text = fieldContents;
                StringMatch[] matches = SearchText(text, query.Options, terms);
                if (matches.Length > 0)
                    result.Add(new PropertyMatch(nextKey, matches, true));
            }

            return result;
        }

        /// <summary>
        /// Yields a LinkMatch for each linked entity whose Text contains a term. It is an iterator,
        /// so nothing runs until the caller enumerates it, as AddRange does.
        /// </summary>
        private static IEnumerable<LinkMatch> SearchLinks(Entity entity, SearchQuery query, IEnumerable<string> terms)
        {
            BowTieCaseFile caseFile = entity.OwningBowTieCaseFile;
            foreach (var nextLinkCollection in entity.GetLinkedChildCollections())
            {
                string typeDescription = caseFile.GetTypeDescription(nextLinkCollection.ItemType);
                foreach (Entity nextLinkedEntity in nextLinkCollection)
                {
                    string text = nextLinkedEntity.Text;
                    StringMatch[] matches = SearchText(text, query.Options, terms);
                    if (matches.Length > 0)
                        yield return new LinkMatch(nextLinkedEntity, matches);
                }
            }
        }

        /// <summary>
        /// True if any term occurs in the entity's type description. Unlike SearchText, this uses
        /// culture-aware invariant comparison and ignores the WholeWord option.
        /// </summary>
        private static bool MatchesTypeDescription(Entity entity, SearchQuery query, IEnumerable<string> terms)
        {
            var typeDescription = entity.GetTypeDescription();
            var comparison = (query.Options.MatchCase ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase);            
            foreach (string nextTerm in terms)
            {
                if (typeDescription.IndexOf(nextTerm, 0, typeDescription.Length, comparison) != -1)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the accessor array for a type on first request and then reuses it. The whole
        /// lookup and build runs inside the lock, so concurrent callers never build the same type
        /// twice or write the dictionary at the same time.
        /// </summary>
        private static PropertyAccessor[] GetPropertyGetters(Type type)
        {
            lock (s_PropertyGettersLocker)
            {
                PropertyAccessor[] result;
                if (!s_PropertyGetters.TryGetValue(type, out result))
                {
                    var propertyInfos = PropertyMetadataCache.GetSearchableProperties(type);
                    var propertyGetters = PropertyGetterFactory.CreateGetters(type, propertyInfos);
                    // Pairs names and getters by index, so CreateGetters must return the getters
                    // in the same order as the PropertyInfo array it was given.
                    result = new PropertyAccessor[propertyInfos.Length];
                    for(int i = 0; i < result.Length; i++)
                        result[i] = new PropertyAccessor(propertyInfos[i].Name, propertyGetters[i]);
                    s_PropertyGetters[type] = result;
                }
                return result;
            }
        }

        #region Entity Type Queries

        /// <summary>
        /// Couples a property name with a compiled getter delegate, so values can be read without
        /// calling reflection for each entity.
        /// </summary>
        private class PropertyAccessor
        {
            private readonly string m_PropertyName;
            private readonly Func<object, object> m_Getter;
            public PropertyAccessor(string propertyName, Func<object, object> getter)
            {
                m_PropertyName = propertyName;
                m_Getter = getter;
            }

            public string Name => m_PropertyName;
            public object GetValue(Entity entity) => m_Getter(entity);
        }

        /// <summary>
        /// Property-value search of one entity and, always, of its non-linked descendants. It
        /// ignores the licensing, type and Recurse filters of the text search. Editable and
        /// calculated properties are candidates when the criteria name equals, ignoring case,
        /// either the property's display description or its raw name.
        /// </summary>
        private static void Search(Entity entity, QueryParser.PropertyValueSearchCrit queryCriteria, List<EntityMatch> matches)
        {
            TypeDescription typeDescription = entity.OwningBowTieCaseFile.GetTypeDescriptionObject(entity);
            Type type = entity.GetType();

            var propertyMatches = new List<PropertyMatch>();

            var entityProps = new List<EntityPropertyInfo>();
            entityProps.AddRange(entity.GetEditableEntityPropertyInfos());
            entityProps.AddRange(entity.GetCalculatedDataPropertyInfos());
            foreach (var nextEntityPropInfo in entityProps)
            {
                bool isMatch = false;
                if (typeDescription.TryGetPropertyDescription(nextEntityPropInfo.PropertyName, out var propNameTD))
                {
                    if (string.Compare(queryCriteria.PropertyName, propNameTD, StringComparison.OrdinalIgnoreCase) == 0)
                        isMatch = true;
                }
                if (!isMatch && string.Compare(nextEntityPropInfo.PropertyName, queryCriteria.PropertyName, StringComparison.OrdinalIgnoreCase) == 0)
                    isMatch = true;
                if (isMatch)
                {
                    if (PropertyValueMatchesCriteria(queryCriteria, nextEntityPropInfo.PropertyValue))
                    {
                        // Empty string-match arrays mean these matches score zero in
                        // CalculateScore, so results from this path all tie at zero.
                        var propertyMatch = new PropertyMatch(nextEntityPropInfo.PropertyName, new StringMatch[0], false);
                        propertyMatches.Add(propertyMatch);
                    }
                }
            }

            // See if the given entity has user-defined data keys which match the pattern
            foreach (string nextUserDataKey in entity.UserData.UsedKeys)
            {
                bool isMatch = false;
                if (string.Compare(queryCriteria.PropertyName, nextUserDataKey, StringComparison.OrdinalIgnoreCase) == 0
                    || string.Compare(queryCriteria.PropertyName, entity.OwningBowTieCaseFile.GetUserDataDisplayNameFor(type, nextUserDataKey), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    isMatch = true;
                }
                if (!isMatch)
                    continue;
                var value = entity.UserData[nextUserDataKey];
                if (PropertyValueMatchesCriteria(queryCriteria, value))
                {
                    var propertyMatch = new PropertyMatch(nextUserDataKey, new StringMatch[0], true);
                    propertyMatches.Add(propertyMatch);
                }
            }

            if (propertyMatches.Any())
            {
                // Note: We pass in an empty array for link matches since none of these are Entity-derived props.
                var entityMatch = new EntityMatch(entity, propertyMatches.ToArray(), new LinkMatch[0], true, false);
                matches.Add(entityMatch);
            }

            foreach (var nextChildCollection in entity.GetNonLinkedChildCollections())
            {
                foreach (Entity nextChild in nextChildCollection)
                    Search(nextChild, queryCriteria, matches);
            }
        }

        /// <summary>
        /// Null values and byte arrays never match. Like is a substring test. Every other operator
        /// turns the comparison into a sort order first and maps that order to a yes or no.
        /// </summary>
        private static bool PropertyValueMatchesCriteria(QueryParser.PropertyValueSearchCrit queryCriteria, object propValue)
        {
            if (propValue == null)
                return false;
            if (propValue.GetType() == typeof(byte[]))
                return false;

            switch (queryCriteria.Operator)
            {
            case QueryParser.PropertyValueSearchCrit.OperatorEnum.Like:
                return PropertyValueLikeCriteria(propValue, queryCriteria);
            default:
                int sortOrder = int.MinValue;
                if (!GetPropertyValueSortOrder(queryCriteria, propValue, ref sortOrder))
                    return false;
                return PropertySortOrderMatchesCriteria(queryCriteria.Operator, sortOrder);
            }
        }

        /// <summary>
        /// sortOrder compares the criterion with the property value, not the value with the
        /// criterion, so the signs are reversed: GreaterThan holds when the criterion is less, i.e.
        /// -1. Example: criterion "5", value 7 gives 5.CompareTo(7) = -1, so GreaterThan and
        /// GreaterOrEqual succeed. Any operator not listed falls through to false.
        /// </summary>
        private static bool PropertySortOrderMatchesCriteria(QueryParser.PropertyValueSearchCrit.OperatorEnum theOperator, int sortOrder)
        {
            switch (theOperator)
            {
            case QueryParser.PropertyValueSearchCrit.OperatorEnum.NotEqual:
                if (sortOrder != 0)
                    return true;
                break;
            case QueryParser.PropertyValueSearchCrit.OperatorEnum.Equals:
                if (sortOrder == 0)
                    return true;
                break;
            case QueryParser.PropertyValueSearchCrit.OperatorEnum.GreaterOrEqual:
                if (sortOrder == 0 || sortOrder == -1)
                    return true;
                break;
            case QueryParser.PropertyValueSearchCrit.OperatorEnum.LessOrEqual:
                if (sortOrder == 0 || sortOrder == 1)
                    return true;
                break;
            case QueryParser.PropertyValueSearchCrit.OperatorEnum.LessThan:
                if (sortOrder == 1)
                    return true;
                break;
            case QueryParser.PropertyValueSearchCrit.OperatorEnum.GreaterThan:
                if (sortOrder == -1)
                    return true;
                break;
            }
            return false;
        }

        /// <summary>
        /// Case-insensitive substring test on the entity's Text or, for other values, on
        /// ToString(). Example: "fire" matches "Bonfire". The MatchCase flag on the criteria is not
        /// consulted here.
        /// </summary>
        private static bool PropertyValueLikeCriteria(object propValue, QueryParser.PropertyValueSearchCrit queryCriteria)
        {
            if (propValue == null)
                return false;

            Type propType = propValue.GetType();
            string value = propType.IsSubclassOf(typeof(Entity)) ? ((Entity) propValue).Text : propValue.ToString();
            return (value.IndexOf(queryCriteria.Value, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Produces the criterion-versus-value comparison for the value's runtime type. It returns
        /// false for unparsable criteria and unsupported types such as long, and the caller treats
        /// false as no match.
        /// </summary>
        private static bool GetPropertyValueSortOrder(QueryParser.PropertyValueSearchCrit queryCriteria, object propValue, ref int sortOrder)
        {
            if (propValue == null)
            {
                sortOrder = int.MinValue;
                return false;
            }
            // An entity that implements both IHasCode and IHasDescription is compared by its
            // Description; any other entity is compared by its Text.
            if (propValue is Entity)
            {
                if ((propValue as IHasCode) is IHasDescription description)
                    propValue = description.Description;
                else 
                    propValue = ((Entity) propValue).Text;
            }
            Type valueType = propValue.GetType();
            string critValue = queryCriteria.Value;
            if (valueType == typeof(string))
            {
                // Strings compare culture-aware and case-insensitively, so "abc" and "ABC" are
                // Equal.
                sortOrder = string.Compare(critValue, (string)propValue == null ? "" : propValue.ToString(), StringComparison.InvariantCultureIgnoreCase);
                return true;
            }
            if (typeof(Entity).IsAssignableFrom(valueType))
            {
                sortOrder = string.Compare(critValue, (Entity) propValue == null ? "" : ((Entity) propValue).Text, StringComparison.InvariantCultureIgnoreCase);
                return true;
            }
            if (valueType == typeof(DateTime))
            {
                if (GetDateTimeSortOrder(critValue, (DateTime)propValue, ref sortOrder))
                    return true;
            }
            else if (valueType == typeof(DateTimeOffset))
            {
                if (GetDateTimeSortOrder(critValue, (DateTimeOffset)propValue, ref sortOrder))
                    return true;
            }
            else if (valueType == typeof(bool))
            {
                if (GetBoolSortOrder(critValue, (bool)propValue, ref sortOrder))
                    return true;
            }
            else if (valueType == typeof(int) || valueType == typeof(short) || valueType == typeof(int))
            {
                // short values are widened with Convert.ToInt32 so they can share the int
                // overload.
                if (GetNumberSortOrder(critValue, Convert.ToInt32(propValue), ref sortOrder))
                    return true;
            }
            else if (valueType == typeof(double))
            {
                if (GetNumberSortOrder(critValue, Convert.ToDouble(propValue), ref sortOrder))
                    return true;
            }
            else if (valueType == typeof(float))
            {
                if (GetNumberSortOrder(critValue, (float)propValue, ref sortOrder))
                    return true;
            }
            else if (valueType == typeof(decimal))
            {
                if (GetNumberSortOrder(critValue, (decimal)propValue, ref sortOrder))
                    return true;
            }
            else if (valueType.IsEnum)
            {
                if (GetEnumSortOrder(critValue, (Enum)propValue, ref sortOrder))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The criterion is parsed with the current culture. Values on the same calendar day count
        /// as equal whatever their time, so a criterion naming a day matches any time on it under
        /// Equals. Values on other days fall back to a full Compare, so a later day gives -1.
        /// </summary>
        private static bool GetDateTimeSortOrder(string valueText, DateTime value, ref int sortOrder)
        {
            if (!DateTime.TryParse(valueText, out DateTime dateVal))
            {
                sortOrder = int.MinValue;
                return false;
            }

            // The Compare() method will use a tolerance "in ticks", apparently by design! https://stackoverflow.com/questions/23389861/compare-datetime-with-no-seconds but
            // the .CompareTo() and .Equals() methods also succumbed to the same issue.
            bool DateComparisonHack(DateTime x, DateTime y) => x.Day == y.Day && x.Year == y.Year && x.Month == y.Month;
            sortOrder = DateComparisonHack(dateVal, value) ? 0 : DateTime.Compare(dateVal, value);
            return true;
        }

        /// <summary>
        /// Same-day test as the DateTime overload, with each day read in its own offset, while the
        /// fallback Compare orders by UTC instant.
        /// </summary>
        private static bool GetDateTimeSortOrder(string valueText, DateTimeOffset value, ref int sortOrder)
        {
            if (!DateTimeOffset.TryParse(valueText, out DateTimeOffset dateVal))
            {
                sortOrder = int.MinValue;
                return false;
            }

            // The Compare() method will use a tolerance "in ticks", apparently by design! https://stackoverflow.com/questions/23389861/compare-datetime-with-no-seconds but
            // the .CompareTo() and .Equals() methods also succumbed to the same issue.
            bool DateComparisonHack(DateTimeOffset x, DateTimeOffset y) => x.Day == y.Day && x.Year == y.Year && x.Month == y.Month;
            sortOrder = DateComparisonHack(dateVal, value) ? 0 : DateTimeOffset.Compare(dateVal, value);
            return true;
        }

        /// <summary>
        /// bool.TryParse accepts "true" or "false" in any case. True ranks above false: criterion
        /// true against value false gives 1, which satisfies LessThan.
        /// </summary>
        private static bool GetBoolSortOrder(string valueText, bool value, ref int sortOrder)
        {
            if (!bool.TryParse(valueText, out bool xmlValue))
            {
                sortOrder = int.MinValue;
                return false;
            }

            if (xmlValue == value)
                sortOrder = 0;
            else if (xmlValue && !value)
                sortOrder = 1;
            else if (!xmlValue && value)
                sortOrder = -1;

            return true;
        }

        /// <summary>
        /// Uses the default integer style and current culture, so a criterion like "1.5" fails to
        /// parse and the property does not match.
        /// </summary>
        private static bool GetNumberSortOrder(string valueText, int value, ref int sortOrder)
        {
            if (!int.TryParse(valueText, out int xmlValue))
            {
                sortOrder = int.MinValue;
                return false;
            }

            sortOrder = xmlValue.CompareTo(value);
            return true;
        }

        private static bool GetNumberSortOrder(string valueText, double value, ref int sortOrder)
        {
            if (!double.TryParse(valueText, s_NumberStyles, s_NumberFormat, out double xmlValue))
            {
                sortOrder = int.MinValue;
                return false;
            }

            sortOrder = xmlValue.CompareTo(value);
            return true;
        }

        private static bool GetNumberSortOrder(string valueText, float value, ref int sortOrder)
        {
            if (!float.TryParse(valueText, s_NumberStyles, s_NumberFormat, out float xmlValue))
            {
                sortOrder = int.MinValue;
                return false;
            }

            sortOrder = xmlValue.CompareTo(value);
            return true;
        }

        private static bool GetNumberSortOrder(string valueText, decimal value, ref int sortOrder)
        {
            if (!decimal.TryParse(valueText, s_NumberStyles, s_NumberFormat, out decimal xmlValue))
            {
                sortOrder = int.MinValue;
                return false;
            }

            sortOrder = xmlValue.CompareTo(value);
            return true;
        }

        /// <summary>
        /// Enums compare by name with a culture-sensitive, case-sensitive string comparison, so
        /// their order is alphabetical by name, not by underlying value.
        /// </summary>
        private static bool GetEnumSortOrder(string valueText, Enum value, ref int sortOrder)
        {
            if (value == null)
            {
                sortOrder = int.MinValue;
                return false;
            }

            sortOrder = string.Compare(valueText, value.ToString());
            return true;
        }

        #endregion Entity Type Queries

        /// <summary>
        /// Wires child-to-parent links from each string match to its property match, and from each
        /// property match to its entity match and on to the result.
        /// </summary>
        private static void SetBackReferences(SearchResult result)
        {
            foreach (EntityMatch nextMatch in result.Matches)
            {
                nextMatch.Result = result;
                foreach (PropertyMatch nextPropMatch in nextMatch.PropertyMatches)
                {
                    nextPropMatch.EntityMatch = nextMatch;
                    foreach (StringMatch nextStringMatch in nextPropMatch.Matches)
                        nextStringMatch.PropertyMatch = nextPropMatch;
                }
            }
        }

        /// <summary>
        /// Adds up the hit scores. Property hits are weighted 2, user-data hits 1 and link hits
        /// 0.5. Example: one whole-word property hit scores 2.5 × 2 = 5, while the same hit in a
        /// linked entity scores 1.25.
        /// </summary>
        private static double CalculateScore(EntityMatch match)
        {
            double score = 0;
            foreach (PropertyMatch nextPMatch in match.PropertyMatches)
            {
                double factor = nextPMatch.MatchesUserData ? 1 : 2;
                foreach (StringMatch nextSMatch in nextPMatch.Matches)
                    score += MatchScore(nextSMatch) * factor;
            }
            foreach (var nextLMatch in match.LinkMatches)
            {
                foreach (StringMatch nextSMatch in nextLMatch.Matches)
                    score += MatchScore(nextSMatch) * 0.5d;
            }

            return score;
        }

        /// <summary>
        /// A hit is worth 1, plus 0.5 at a word start, plus 1 more when it is also at a word end. A
        /// hit that only ends at a boundary earns no bonus.
        /// </summary>
        private static double MatchScore(StringMatch match)
        {
            double score = 1;
            if (match.AtWordStart)
            {
                score += 0.5;
                if (match.AtWordEnd)
                    score += 1;
            }
            return score;
        }

        /// <summary>
        /// Orders by descending score by comparing y with x.
        /// </summary>
        private class ScoreComparer : IComparer<EntityMatch>
        {
            public int Compare(EntityMatch x, EntityMatch y)
            {
                double yScore = y.Score;
                return yScore.CompareTo(x.Score);
            }
        }

        #endregion
    }
}
