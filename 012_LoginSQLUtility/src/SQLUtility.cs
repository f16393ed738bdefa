/*
 * Builds SQL text fragments by string concatenation and converts raw database values into .NET
 * types. The query builders return WHERE-clause pieces such as EXISTS subqueries, IN lists and
 * LIKE or BETWEEN comparisons. They share AccodaSQLStatement, which joins pieces with CRLF, and
 * EscapeSqlLiteral, which doubles single quotes inside literal values. Search conditions flow from
 * the GetSubQueryForExtendedProperties builders through GetCondition and GetSQLStatement down to
 * GetSottoStringa, which emits one comparison. The GetValue_* and Get* readers map DBNull either
 * to a sentinel (0, MinValue, MaxValue, false) or to null, and share GetDecimal for lenient
 * numeric parsing, while flag columns are read and written as the texts "S" and "N".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System.Globalization;
using System.Data.Common;

namespace Login.SQL.Utility
{
    /// <summary>
    /// Holds no state, since every member is static, so the builders can be mixed freely. Each
    /// builder returns text or edits a ref string, and the caller decides where that text goes in
    /// the final query.
    /// </summary>
    public static class SQLUtility
    {
        /// <summary>
        /// Appended by GetNomeTabellaPersonalizzataFromNomeTabella, so "MYCLIENT" becomes
        /// "MYCLIENT_PERS".
        /// </summary>
        public const string SuffissoXTabellePersonalizzate = "_PERS";
        /// <summary>
        /// Appended by GetNomeTabellaInterfacciaFromNomeTabella, so "MYCLIENT" becomes
        /// "MYCLIENT_IF".
        /// </summary>
        public const string SUFFISSO_X_TABELLE_INTERFACCIA = "_IF";

        /// <summary>
        /// Ricerca per proprietà delle entità: articolo, cliente, etc.; il parametro in tabella dell'anagrafica è meglio indicizzato
        /// </summary>
        /// <param name="listaExtendedPropertiesToSearch"></param>
        /// <returns></returns>
        public static string GetSubQueryForExtendedPropertiesOr(IAmbiente ambiente,
            string entityId,
            string channelId,
            string localeId,
            List<SearchProperty> listaExtendedPropertiesToSearch,
            string aliasAnagraficaArticoli)
        {
            // Builds a single EXISTS over DATA whose WHERE pins channel, entity, locale and the
            // item code, then ORs one condition per search property, so one DATA row has to
            // satisfy at least one of them. Unlike the And variant, the result has no leading AND,
            // so the caller supplies the connector. An empty list returns an empty string, and a
            // null list makes Any() throw ArgumentNullException.
            string solutionString = string.Empty;

            if (listaExtendedPropertiesToSearch.Any())
            {
                // INDEXED BY asks the engine to read DATA through index DATA_UD01. The outer row
                // is linked through <alias>.OARTI, so the alias has to be the one the caller uses
                // for the item table. The text ends with an open "AND ( " that the loop fills and
                // the final step closes.
                solutionString = @"EXISTS
	                            (SELECT
 								 1
				                 FROM
				                     DATA DAT INDEXED BY DATA_UD01
				                 WHERE
				                     DAT.CHANNEL_ID = '" + EscapeSqlLiteral(channelId) + @"'" + Environment.NewLine +

                                 @"AND DAT.ENTITY_ID = '" + EscapeSqlLiteral(entityId) + @"'" + Environment.NewLine +

                                 @"AND DAT.ENTITY_CODE = " + aliasAnagraficaArticoli + @".OARTI" + Environment.NewLine +

                                 @"AND DAT.LOCALE_ID = '" + EscapeSqlLiteral(localeId) + @"'" + Environment.NewLine +

                                 @"AND ( ";

                for (int i = 0; i < listaExtendedPropertiesToSearch.Count; i++)
                {
                    SearchProperty searchProperty = listaExtendedPropertiesToSearch[i];

                    // The OR is appended directly rather than through AccodaSQLStatement, so it
                    // ends the previous line and the next condition starts after a CRLF, giving
                    // "...)    OR  " and then "( DAT.PROPERTY_ID = 'p2' ...)" on the following
                    // line.
                    if (i > 0)
                    {
                        solutionString += "    OR  ";
                    }

					// Uses the short overload, which emits only the property test and its value
					// condition, because channel, entity, locale and the item link already sit in
					// the enclosing EXISTS.
					string sqlStatement = GetSubQueryFromSearchProperties(ambiente,
						searchProperty);

					// AccodaSQLStatement puts each property condition on its own line after the
					// opening parenthesis or the OR.
					AccodaSQLStatement(ref solutionString, sqlStatement);
                }

				// Two parentheses are needed because the header opened both the "AND (" group
				// around the ORed properties and the EXISTS subquery itself.
				AccodaSQLStatement(ref solutionString, "))");
            }

            return solutionString;
        }

        /// <summary>
        /// Ricerca per proprietà delle entità: articolo, cliente, etc.; man mano che faccio la ricerca filtro i criteri di ricerca
        /// </summary>
        /// <param name="listaExtendedPropertiesToSearch"></param>
        /// <returns></returns>
        public static string GetSubQueryForExtendedPropertiesAnd(IAmbiente ambiente,
            string entityId,
            string channelId,
            string localeId,
            List<SearchProperty> listaExtendedPropertiesToSearch,
            string aliasAnagraficaArticoli)
        {
            // Produces "AND (" followed by one EXISTS per search property, joined by AND, so every
            // property has to match, each possibly through a different DATA row. The result
            // already starts with AND and is meant to follow an existing WHERE condition. An empty
            // list yields an empty string.
            string solutionString = string.Empty;

            if (listaExtendedPropertiesToSearch.Any())
            {
                solutionString = "AND (";

                for (int i = 0; i < listaExtendedPropertiesToSearch.Count; i++)
                {
                    SearchProperty searchProperty = listaExtendedPropertiesToSearch[i];

                    // The first EXISTS gets padding instead of AND, so the group reads "AND (
                    // EXISTS (...) AND EXISTS (...))".
                    if (i == 0)
                    {
                        solutionString += "   EXISTS ";
                    }
                    else
                    {
                        solutionString += "AND EXISTS ";
                    }

					// The full overload repeats the channel, entity, locale and item-link
					// predicates in every subquery, because each EXISTS stands on its own.
					string sqlStatement = GetSubQueryFromSearchProperties(ambiente,
						entityId,
						channelId,
						localeId,
						searchProperty,
						aliasAnagraficaArticoli);

                    AccodaSQLStatement(ref solutionString, sqlStatement);
                }

                // Closes only the "AND (" group, because each EXISTS subquery is already closed by
                // GetSubQueryFromSearchProperties.
                AccodaSQLStatement(ref solutionString, ")");
            }

            return solutionString;
        }

        /// <summary>
        /// Returns a complete parenthesised SELECT 1 subquery for one property, without the EXISTS
        /// keyword that the And builder writes before it. The value test from GetCondition starts
        /// with AND, so it chains after the PROPERTY_ID predicate. When the search type is ALL or
        /// the value is empty, GetCondition returns nothing and only the presence of the property
        /// row is required.
        /// </summary>
        private static string GetSubQueryFromSearchProperties(IAmbiente ambiente,
            string entityId,
            string channelId,
            string localeId,
            SearchProperty searchProperty,
            string aliasAnagraficaArticoli)
        {
			string sqlStatement = @"(SELECT
								 1
				                 FROM
				                     DATA DAT
				                 WHERE
				                     DAT.CHANNEL_ID = '" + EscapeSqlLiteral(channelId) + @"'" + Environment.NewLine +

                                 @"AND DAT.ENTITY_ID = '" + EscapeSqlLiteral(entityId) + @"'" + Environment.NewLine +

                                 @"AND DAT.ENTITY_CODE = " + aliasAnagraficaArticoli + ".OARTI" + Environment.NewLine +

                                 @"AND DAT.LOCALE_ID = '" + EscapeSqlLiteral(localeId) + @"'" + Environment.NewLine +

            @"AND DAT.PROPERTY_ID =  '" + EscapeSqlLiteral(searchProperty.PropertyId) + @"'";

			// GetCondition targets DAT.VALUE, and for comma-separated CONTIENE values it ORs the
			// parts inside parentheses. For a non-numeric parameter on a case-insensitive setup,
			// "a,b" appends "AND (UPPER(DAT.VALUE) like '%A%'OR UPPER(DAT.VALUE) like '%B%')".
			AccodaSQLStatement(ref sqlStatement, GetCondition(ambiente, 
				"DAT", 
				"VALUE",
				searchProperty.TipoRicerca,
				searchProperty.StringValue));

			// Closes the parenthesis opened before SELECT, so the caller's "EXISTS " prefix yields
			// a complete subquery.
			AccodaSQLStatement(ref sqlStatement, ")");

            return sqlStatement;
        }

        /// <summary>
        /// Returns only "( DAT.PROPERTY_ID = '&lt;id&gt;'" plus the value condition and a closing
        /// parenthesis. It is meant to sit inside the Or builder's EXISTS, where alias DAT is
        /// already defined.
        /// </summary>
        private static string GetSubQueryFromSearchProperties(IAmbiente ambiente,
            SearchProperty searchProperty)
        {
			string sqlStatement = @"( DAT.PROPERTY_ID =  '" + EscapeSqlLiteral(searchProperty.PropertyId) + @"'";

			AccodaSQLStatement(ref sqlStatement, GetCondition(ambiente,
				"DAT",
				"VALUE",
				searchProperty.TipoRicerca,
				searchProperty.StringValue));

			AccodaSQLStatement(ref sqlStatement, ")");

            return sqlStatement;
        }

		/// <summary>
		/// Wraps the field, value, search type and alias in a DALParametro and asks the
		/// four-argument GetSQLStatement for a condition that starts with AND and ORs the
		/// comma-separated CONTIENE parts. Returns an empty string for ALL or for an empty value.
		/// </summary>
		private static string GetCondition(IAmbiente ambiente,
			string alias,
			string fieldName, 
			TipoRicercaStringa tipoRicerca, 
			string searchPropertyStringValue)
		{
            DALParametro dalParametro = new DALParametro(fieldName, searchPropertyStringValue, tipoRicerca, alias);

            return GetSQLStatement(ambiente, dalParametro, false, true);
		}

        /// <summary>
        /// Convert.ToString turns DBNull into an empty string, so unlike the other readers this one
        /// needs no DBNull check.
        /// </summary>
        public static string GetValue_string(string IdCampo, System.Data.DataRow reader)
        {
            return Convert.ToString(reader[IdCampo]);
        }

        /// <summary>
        /// A DBNull column reads as 0, so a stored zero and a null look the same here;
        /// GetValue_intNullable keeps them apart. Convert.ToInt32 rounds a fractional number to the
        /// nearest integer with ties to even, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        public static int GetValue_int(string IdCampo, System.Data.DataRow reader)
        {
            if (reader[IdCampo] != DBNull.Value)
            {
                return Convert.ToInt32(reader[IdCampo]);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// DBNull becomes DateTime.MinValue, the same sentinel the other MinValue date readers use
        /// for missing values.
        /// </summary>
        public static DateTime GetValue_DateTime(string IdCampo, System.Data.DataRow reader)
        {
            if (reader[IdCampo] != DBNull.Value)
            {
                return Convert.ToDateTime(reader[IdCampo]);
            }
            else
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Goes through GetDecimal, so a non-numeric value returns MyMBMaxDecimal instead of
        /// throwing, while DBNull gives 0.
        /// </summary>
        public static decimal GetValue_decimal(string IdCampo, System.Data.DataRow reader)
        {
            if (reader[IdCampo] != DBNull.Value)
            {
                return GetDecimal(reader[IdCampo]);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// The nullable readers keep DBNull distinct by returning null instead of a sentinel value.
        /// </summary>
        public static int? GetValue_intNullable(string IdCampo, System.Data.DataRow reader)
        {
            if (reader[IdCampo] != DBNull.Value)
            {
                return Convert.ToInt32(reader[IdCampo]);
            }
            else
            {
                return null;
            }
        }

        public static DateTime? GetValue_DateTimeNullable(string IdCampo, System.Data.DataRow reader)
        {
            if (reader[IdCampo] != DBNull.Value)
            {
                return Convert.ToDateTime(reader[IdCampo]);
            }
            else
            {
                return null;
            }
        }

        public static decimal? GetValue_decimalNullable(string IdCampo, System.Data.DataRow reader)
        {
            if (reader[IdCampo] != DBNull.Value)
            {
                return GetDecimal(reader[IdCampo]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// True only for the exact text "S", so "s", "N", DBNull and every other value give false.
        /// GetBoolean is broader and also accepts "TRUE" and "1".
        /// </summary>
        public static bool GetValue_bool(string IdCampo, System.Data.DataRow reader)
        {
            if (reader[IdCampo] != DBNull.Value && Convert.ToString(reader[IdCampo]) == "S")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Extension usable on any object: DBNull gives an empty string, and any other value goes
        /// through Convert.ToString. With isIgnorError set, any exception is swallowed and an empty
        /// string returned, including the one raised by calling Equals on a null parameter. Without
        /// the flag the exception is rethrown.
        /// </summary>
        public static string GetString(this object parameter, bool isIgnorError = false)
        {
            try
            {
                if (parameter.Equals(DBNull.Value))
                {
                    return string.Empty;
                }
                else
                {
                    return Convert.ToString(parameter);
                }
            }
            catch (Exception ex)
            {
                if (isIgnorError)
                {
                    return string.Empty;
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Sentinels that GetDecimal returns when a value cannot be parsed or lies outside the
        /// decimal range. Both have twelve digits, well inside the limits of decimal.
        /// </summary>
        public const decimal MyMBMaxDecimal = 999999999999M;
        public const decimal MyMBMinDecimal = -999999999999M;

        /// <summary>
        /// First parses the string form with Convert.ToDecimal, which uses the current culture and
        /// rejects exponent notation. On failure it retries as a double, which does accept
        /// exponents, and clamps the result. So "1E+5" becomes 100000, "1E+30" exceeds
        /// decimal.MaxValue and returns MyMBMaxDecimal, and text that is not a number at all, such
        /// as "abc", also returns MyMBMaxDecimal.
        /// </summary>
        public static decimal GetDecimal(object parameter)
        {
            try
            {
                return Convert.ToDecimal(parameter.ToString());
            }
            catch
            {
                double parameterDouble;
                try
                {
                    parameterDouble = Convert.ToDouble(parameter.ToString());
                }
                catch
                {
                    return MyMBMaxDecimal;
                }

                // Comparing as doubles avoids the OverflowException that the final explicit
                // (decimal) cast would raise for values beyond the decimal range.
                if (parameterDouble > (double)decimal.MaxValue)
                {
                    return MyMBMaxDecimal;
                }

                if (parameterDouble < (double)decimal.MinValue)
                {
                    return MyMBMinDecimal;
                }

                return (decimal)parameterDouble;
            }
        }

        /// <summary>
        /// Returns null for DBNull and for an empty string. A blank text column is therefore
        /// treated as missing instead of reaching GetDecimal, where it would fail both parses and
        /// come back as MyMBMaxDecimal.
        /// </summary>
        public static decimal? GetDecimalOrNull(object parameter)
        {
            if (parameter.Equals(DBNull.Value) || (parameter is string && string.IsNullOrEmpty(parameter.ToString())))
            {
                return null;
            }
            else
            {
                return GetDecimal(parameter);
            }
        }

        /// <summary>
        /// DBNull reads as 0. An empty string gets no special case here, so it goes through
        /// GetDecimal and yields MyMBMaxDecimal.
        /// </summary>
        public static decimal GetDecimalWithNulleq0(this object parameter)
        {
            if (parameter.Equals(DBNull.Value))
            {
                return 0;
            }
            else
            {
                return GetDecimal(parameter);
            }
        }

        /// <summary>
        /// DBNull gives null. Every other value goes through GetFloat and throws on text that is
        /// not a number.
        /// </summary>
        public static float? GeFloatOrNull(object parameter)
        {
            if (parameter.Equals(DBNull.Value))
            {
                return null;
            }
            else
            {
                return GetFloat(parameter);
            }
        }

        public static float GetFloatWithNulleq0(object parameter)
        {
            if (parameter.Equals(DBNull.Value))
            {
                return 0;
            }
            else
            {
                return GetFloat(parameter);
            }
        }

        /// <summary>
        /// Parses the string form as a double in the current culture and then narrows it to float,
        /// so digits beyond float precision are lost. Invalid text throws FormatException.
        /// </summary>
        public static float GetFloat(object parameter)
        {
            return (float)Convert.ToDouble(parameter.ToString());
        }

        public static double? GeDoubleOrNull(object parameter)
        {
            if (parameter.Equals(DBNull.Value))
            {
                return null;
            }
            else
            {
                return GetDouble(parameter);
            }
        }

        public static double GetDoubleWithNulleq0(object parameter)
        {
            if (parameter.Equals(DBNull.Value))
            {
                return 0;
            }
            else
            {
                return GetDouble(parameter);
            }
        }

        /// <summary>
        /// Parses the string form with the current culture and has no fallback, so invalid text
        /// throws.
        /// </summary>
        public static double GetDouble(object parameter)
        {
            return Convert.ToDouble(parameter.ToString());
        }

        /// <summary>
        /// Convert.ToInt32(object) converts the value itself, rounding fractional numbers to the
        /// nearest integer with ties to even. The string-based readers below instead throw on text
        /// such as "3.5".
        /// </summary>
        public static int GetInt(object parameter)
        {
            return Convert.ToInt32(parameter);
        }

        /// <summary>
        /// A call with a single argument binds to the one-parameter GetInt above, because C#
        /// prefers the overload that needs no default values, so this one runs only when isBoolean
        /// is passed. With isBoolean, the text rules of GetBoolean apply: "S", "true" or "1" give
        /// 1, and anything else, DBNull included, gives 0.
        /// </summary>
        public static int GetInt(object parameter, bool isBoolean = false)
        {
            if (isBoolean)
            {
                if (GetBoolean(parameter) == false)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return Convert.ToInt32(parameter);
            }
        }

        /// <summary>
        /// Converts through ToString, so the value has to be integer text in the current culture; a
        /// fractional value that prints as "3.5" throws FormatException.
        /// </summary>
        public static int? GetIntOrNull(object parameter)
        {
            if (parameter.Equals(DBNull.Value))
            {
                return null;
            }
            else
            {
                return Convert.ToInt32(parameter.ToString());
            }
        }

        /// <summary>
        /// Wraps the whole conversion like GetString does, so isIgnorError turns any failure, a
        /// null parameter included, into 0. GetBoolean relies on this when isInteger is set.
        /// </summary>
        public static int GetIntWithNulleq0(this object parameter, bool isIgnorError = false)
        {
            try
            {
                if (parameter.Equals(DBNull.Value))
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(parameter.ToString());
                }
            }
            catch (Exception ex)
            {
                if (isIgnorError)
                {
                    return 0;
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Maps DBNull, and also failures when isIgnorError is set, to Int32.MaxValue, so a missing
        /// value compares greater than any stored one.
        /// </summary>
        public static int GetIntWithNulleqMaxValue(object parameter, bool isIgnorError = false)
        {
            try
            {
                if (parameter.Equals(DBNull.Value))
                {
                    return Int32.MaxValue;
                }
                else
                {
                    return Convert.ToInt32(parameter.ToString());
                }
            }
            catch (Exception ex)
            {
                if (isIgnorError)
                {
                    return Int32.MaxValue;
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Converts the value directly, like GetInt, while the nullable and zero variants below go
        /// through the string form.
        /// </summary>
        public static long GetLong(object parameter)
        {
            return Convert.ToInt64(parameter);
        }

        public static long? GetLongOrNull(object parameter)
        {
            if (parameter.Equals(DBNull.Value))
            {
                return null;
            }
            else
            {
                return Convert.ToInt64(parameter.ToString());
            }
        }

        public static long GetLongWithNulleq0(object parameter)
        {
            if (parameter.Equals(DBNull.Value))
            {
                return 0;
            }
            else
            {
                return Convert.ToInt64(parameter.ToString());
            }
        }

        /// <summary>
        /// Parses the string form with the current culture, so a value already typed as DateTime
        /// goes through its culture-specific text on the way.
        /// </summary>
        public static DateTime? GetDateTimeOrNull(object parameter)
        {
            if (parameter.Equals(DBNull.Value))
            {
                return null;
            }
            else
            {
                return Convert.ToDateTime(parameter.ToString());
            }
        }

        /// <summary>
        /// Accepts only text in the exact pattern yyyy-MM-dd-HH.mm.ss, with a dash between date and
        /// time and dots between the time parts, parsed with the invariant culture. DBNull and
        /// blank text give null, and any other layout throws FormatException.
        /// </summary>
        public static DateTime? GetDateTimeOrNullFromString(object parameter)
        {
            if (parameter.Equals(DBNull.Value))
            {
                return null;
            }
            else if (string.IsNullOrWhiteSpace(parameter.ToString()))
            {
                return null;
            }
            else
            {
                return DateTime.ParseExact(parameter.ToString(), @"yyyy-MM-dd-HH.mm.ss", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Both DBNull and an empty string read as DateTime.MinValue. Text made only of spaces is
        /// not caught here and makes Convert.ToDateTime throw.
        /// </summary>
        public static DateTime GetDateTimeWithNulleqMinValue(object parameter)
        {
            if (parameter.Equals(DBNull.Value))
            {
                return DateTime.MinValue;
            }
            else if (string.IsNullOrEmpty(parameter.ToString()))
            {
                return DateTime.MinValue;
            }
            else
            {
                return Convert.ToDateTime(parameter.ToString());
            }
        }

        /// <summary>
        /// Same rules with DateTime.MaxValue as the sentinel, so a missing end date compares after
        /// every real date.
        /// </summary>
        public static DateTime GetDateTimeWithNulleqMaxValue(object parameter)
        {
            if (parameter.Equals(DBNull.Value))
            {
                return DateTime.MaxValue;
            }
            else if (string.IsNullOrEmpty(parameter.ToString()))
            {
                return DateTime.MaxValue;
            }
            else
            {
                return Convert.ToDateTime(parameter.ToString());
            }
        }

        /// <summary>
        /// Only the sentinel goes through ToUniversalTime; a parsed value is returned exactly as
        /// Convert.ToDateTime produces it.
        /// </summary>
        public static DateTime GetDateTimeWithNulleqMinValueUTC(object parameter)
        {
            if (parameter.Equals(DBNull.Value))
            {
                return DateTime.MinValue.ToUniversalTime();
            }
            else if (string.IsNullOrEmpty(parameter.ToString()))
            {
                return DateTime.MinValue.ToUniversalTime();
            }
            else
            {
                return Convert.ToDateTime(parameter.ToString());
            }
        }

        public static DateTime GetDateTimeWithNulleqMaxValueUTC(object parameter)
        {
            if (parameter.Equals(DBNull.Value))
            {
                return DateTime.MaxValue.ToUniversalTime();
            }
            else if (string.IsNullOrEmpty(parameter.ToString()))
            {
                return DateTime.MaxValue.ToUniversalTime();
            }
            else
            {
                return Convert.ToDateTime(parameter.ToString());
            }
        }

        /// <summary>
        /// Extension form of the string-based conversion. DBNull is not handled, and its empty text
        /// makes Convert.ToDateTime throw.
        /// </summary>
        public static DateTime GetDateTime(this object parameter)
        {
            return Convert.ToDateTime(parameter.ToString());
        }

        /// <summary>
        /// With isInteger, the value is read as a number through GetIntWithNulleq0, so DBNull is
        /// false and any non-zero integer is true. Otherwise the text must be exactly "S" or "1",
        /// or "TRUE" in any letter case, so "s", "Y" and "yes" are all false.
        /// </summary>
        public static bool GetBoolean(this object parameter, bool isInteger = false, bool isIgnorError = false)
        {
            if (isInteger)
            {
                return GetIntWithNulleq0(parameter, isIgnorError) != 0;
            }
            else
            {
                if (parameter.Equals(DBNull.Value))
                {
                    return false;
                }
                else
                {
                    return parameter.ToString() == "S" || parameter.ToString().ToUpper() == "TRUE" || parameter.ToString() == "1";
                }
            }
        }

        /// <summary>
        /// DBNull gives null. Other values follow GetBoolean with the same isInteger choice, and
        /// errors are not ignored.
        /// </summary>
        public static bool? GetBooleanOrNull(object parameter, bool isInteger = false)
        {
            if (parameter.Equals(DBNull.Value))
            {
                return null;
            }
            else
            {
                return GetBoolean(parameter, isInteger);
            }
        }   

        /// <summary>
        /// Null and DBNull give null. Anything else is cast directly, so a value that is not a byte
        /// array throws InvalidCastException.
        /// </summary>
        public static byte[] GetBlob(object parameter)
        {
            if (parameter == null || parameter == DBNull.Value)
            {
                return null;
            }

            return (byte[])parameter;
        }

        /// <summary>
        /// The DbDataReader overloads mirror the DataRow readers above with the same DBNull rules.
        /// The reader has to be positioned on a row before they are called.
        /// </summary>
        public static string GetValue_string(string IdCampo, DbDataReader reader)
        {
            return Convert.ToString(reader[IdCampo]);
        }

        public static int GetValue_int(string IdCampo, DbDataReader reader)
        {
            if (reader[IdCampo] != DBNull.Value)
            {
                return Convert.ToInt32(reader[IdCampo]);
            }
            else
            {
                return 0;
            }
        }

        public static DateTime GetValue_DateTime(string IdCampo, DbDataReader reader)
        {
            if (reader[IdCampo] != DBNull.Value)
            {
                return Convert.ToDateTime(reader[IdCampo]);
            }
            else
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Like the DataRow version, this routes through GetDecimal, so unparsable text gives
        /// MyMBMaxDecimal and DBNull gives 0.
        /// </summary>
        public static decimal GetValue_decimal(string IdCampo, DbDataReader reader)
        {
            if (reader[IdCampo] != DBNull.Value)
            {
                return GetDecimal(reader[IdCampo]);
            }
            else
            {
                return 0;
            }
        }

        public static int? GetValue_intNullable(string IdCampo, DbDataReader reader)
        {
            if (reader[IdCampo] != DBNull.Value)
            {
                return Convert.ToInt32(reader[IdCampo]);
            }
            else
            {
                return null;
            }
        }

        public static DateTime? GetValue_DateTimeNullable(string IdCampo, DbDataReader reader)
        {
            if (reader[IdCampo] != DBNull.Value)
            {
                return Convert.ToDateTime(reader[IdCampo]);
            }
            else
            {
                return null;
            }
        }

        public static decimal? GetValue_decimalNullable(string IdCampo, DbDataReader reader)
        {
            if (reader[IdCampo] != DBNull.Value)
            {
                return GetDecimal(reader[IdCampo]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Only the exact text "S" reads as true, which matches what GetNormalizedString(bool)
        /// writes.
        /// </summary>
        public static bool GetValue_bool(string IdCampo, DbDataReader reader)
        {
            if (reader[IdCampo] != DBNull.Value && Convert.ToString(reader[IdCampo]) == "S")
            {
                return true;
            }
            else
            {
                return false;
            }
        }



        /// <summary>
        /// These overloads read the column by ordinal instead of by name, with the same DBNull
        /// handling as the name-based ones.
        /// </summary>
        public static string GetValue_string(int IdxCampo, DbDataReader reader)
        {
            return Convert.ToString(reader[IdxCampo]);
        }

        public static int GetValue_int(int IdxCampo, DbDataReader reader)
        {
            if (reader[IdxCampo] != DBNull.Value)
            {
                return Convert.ToInt32(reader[IdxCampo]);
            }
            else
            {
                return 0;
            }
        }

        public static DateTime GetValue_DateTime(int IdxCampo, DbDataReader reader)
        {
            if (reader[IdxCampo] != DBNull.Value)
            {
                return Convert.ToDateTime(reader[IdxCampo]);
            }
            else
            {
                return DateTime.MinValue;
            }
        }

        public static decimal GetValue_decimal(int IdxCampo, DbDataReader reader)
        {
            if (reader[IdxCampo] != DBNull.Value)
            {
                return GetDecimal(reader[IdxCampo]);
            }
            else
            {
                return 0;
            }
        }

        public static int? GetValue_intNullable(int IdxCampo, DbDataReader reader)
        {
            if (reader[IdxCampo] != DBNull.Value)
            {
                return Convert.ToInt32(reader[IdxCampo]);
            }
            else
            {
                return null;
            }
        }

        public static DateTime? GetValue_DateTimeNullable(int IdxCampo, DbDataReader reader)
        {
            if (reader[IdxCampo] != DBNull.Value)
            {
                return Convert.ToDateTime(reader[IdxCampo]);
            }
            else
            {
                return null;
            }
        }

        public static decimal? GetValue_decimalNullable(int IdxCampo, DbDataReader reader)
        {
            if (reader[IdxCampo] != DBNull.Value)
            {
                return GetDecimal(reader[IdxCampo]);
            }
            else
            {
                return null;
            }
        }

        public static bool GetValue_bool(int IdxCampo, DbDataReader reader)
        {
            if (reader[IdxCampo] != DBNull.Value && Convert.ToString(reader[IdxCampo]) == "S")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, turning O'X
        /// into O''X. A null value stays null, and concatenating null adds nothing, so it becomes
        /// the empty literal ''.
        /// </summary>
        private static string EscapeSqlLiteral(string valore)
        {
            return valore == null ? null : valore.Replace("'", "''");
        }

        /// <summary>
        /// Joins a fragment to the query with CRLF between them. A null or empty fragment leaves
        /// the query unchanged, and an empty query is simply replaced, so the first fragment gets
        /// no leading line break. Every builder in this class relies on it, which is why the
        /// generated SQL has one piece per line.
        /// </summary>
        public static void AccodaSQLStatement(ref string queryString, string condizioneWhere)
        {
            if (string.IsNullOrEmpty(condizioneWhere)) return;

            if (!string.IsNullOrEmpty(queryString))
            {
                queryString = String.Format("{0}\r\n{1}", queryString, condizioneWhere);
            }
            else
            {
                queryString = condizioneWhere;
            }
        }

        /// <summary>
        /// Adds an equality filter only when the parameter has a value. Alias A, column CSOCI and
        /// value O'X give "AND A.CSOCI = 'O''X'", and without an alias the bare column name is
        /// used.
        /// </summary>
        public static void AccodaSQLStringaSeParametroValorizzato(ref string queryString, string parametro, string alias, string nomeColonna)
        {
            if (string.IsNullOrEmpty(parametro))
            {
                return;
            }
            string statement = "AND ";
            if (!string.IsNullOrEmpty(alias))
            {
                statement += alias + '.' + nomeColonna;
            }
            else
            {
                statement += nomeColonna;
            }
            AccodaSQLStatement(ref queryString, statement + " = '" + EscapeSqlLiteral(parametro) + "'");
        }

        /// <summary>
        /// Builds one comparison for a single value. The column is qualified by Alias when Alias is
        /// not empty, and Alias must not be null. When the setup is case-insensitive and the field
        /// is not numeric, both the column and the value are uppercased so the match ignores case.
        /// </summary>
        public static string GetSottoStringa(IAmbiente Ambiente, string idCampo, string valore, TipoRicercaStringa tipoRicerca, bool isNumerico, string Alias)
        {
            string stringa;
            string idCampoComprendenteAlias;


            if (Alias.Equals(string.Empty))
            {
                idCampoComprendenteAlias = idCampo;
            }
            else
            {
                idCampoComprendenteAlias = String.Format("{0}.{1}", Alias, idCampo);
            }

            // The UPPER wrap is decided once here for every search type, so the branches below
            // only choose whether to uppercase the value.
            if (!Ambiente.ParametriDAL.IsCaseSensitive && !isNumerico)
            {
                idCampoComprendenteAlias = string.Format("UPPER({0})", idCampoComprendenteAlias);
            }




            // With Alias A, idCampo DESC and valore ab on a case-insensitive setup, FINISCE_PER
            // gives "UPPER(A.DESC) like '%AB'", CONTIENE gives "UPPER(A.DESC) like '%AB%'",
            // UGUALE_A gives "UPPER(A.DESC) = 'AB'", and the default branch gives "UPPER(A.DESC)
            // like 'AB%'".
            switch (tipoRicerca)
            {
                case TipoRicercaStringa.FINISCE_PER:
                    {
                        if (Ambiente.ParametriDAL.IsCaseSensitive || isNumerico)
                        {
                            stringa = String.Format("{0} like '%{1}'", idCampoComprendenteAlias, EscapeSqlLiteral(valore));
                        }
                        else
                        {
                            stringa = String.Format("{0} like '%{1}'", idCampoComprendenteAlias, EscapeSqlLiteral(valore.ToUpper()));
                        }
                    }
                    break;

                case TipoRicercaStringa.CONTIENE:
                    {
                        if (Ambiente.ParametriDAL.IsCaseSensitive || isNumerico)
                        {
                            stringa = String.Format("{0} like '%{1}%'", idCampoComprendenteAlias, EscapeSqlLiteral(valore));
                        }
                        else
                        {
                            stringa = String.Format("{0} like '%{1}%'", idCampoComprendenteAlias, EscapeSqlLiteral(valore.ToUpper()));
                        }
                    }
                    break;

                case TipoRicercaStringa.UGUALE_A:
                    {
                        if (!isNumerico)
                        {
                            if (Ambiente.ParametriDAL.IsCaseSensitive)
                            {
                                stringa = String.Format("{0} = '{1}'", idCampoComprendenteAlias, EscapeSqlLiteral(valore));
                            }
                            else
                            {
                                stringa = String.Format("{0} = '{1}'", idCampoComprendenteAlias, EscapeSqlLiteral(valore.ToUpper()));
                            }
                        }
                        else
                        {
                            // A numeric field compared for equality is written without quotes only
                            // when the text parses as a decimal in the invariant culture, so
                            // "12.5" gives "= 12.5". Anything else, such as "12,5", is quoted and
                            // escaped.
                            decimal valoreNumerico;
                            if (decimal.TryParse(valore, NumberStyles.Float, CultureInfo.InvariantCulture, out valoreNumerico))
                            {
                                stringa = String.Format("{0} = {1}", idCampoComprendenteAlias, valore);
                            }
                            else
                            {
                                stringa = String.Format("{0} = '{1}'", idCampoComprendenteAlias, EscapeSqlLiteral(valore));
                            }
                        }
                    }
                    break;

                // ALL yields an empty string, so callers get no condition for this field.
                case TipoRicercaStringa.ALL:
                    {
                        stringa = string.Empty;
                    }
                    break;


                case TipoRicercaStringa.VALORI_COMPRESI:
                    {
                        // The upper bound is valore padded to 50 characters with
                        // Convert.ToChar(255), so "AB" yields BETWEEN 'AB' AND 'AB' followed by 48
                        // padding characters. A valore of 50 characters or more is not padded, and
                        // both bounds are then the same text.
                        string valoreMaggioreDiZ;
                        valoreMaggioreDiZ = valore.PadRight(50, Convert.ToChar(255));

                        if (Ambiente.ParametriDAL.IsCaseSensitive || isNumerico)
                        {
                            stringa = String.Format("{0} BETWEEN '{1}' AND '{2}'",
                                idCampoComprendenteAlias,
                                EscapeSqlLiteral(valore),
                                EscapeSqlLiteral(valoreMaggioreDiZ)
                                );
                        }
                        else
                        {
                            stringa = String.Format("{0} BETWEEN '{1}' AND '{2}'",
                                idCampoComprendenteAlias,
                                EscapeSqlLiteral(valore.ToUpper()),
                                EscapeSqlLiteral(valoreMaggioreDiZ.ToUpper())
                                );
                        }
                    }
                    break;

                // Any other search type falls back to a starts-with LIKE.
                default:
                    {
                        if (Ambiente.ParametriDAL.IsCaseSensitive || isNumerico)
                        {
                            stringa = String.Format("{0} like '{1}%'", idCampoComprendenteAlias, EscapeSqlLiteral(valore));
                        }
                        else
                        {
                            stringa = String.Format("{0} like '{1}%'", idCampoComprendenteAlias, EscapeSqlLiteral(valore.ToUpper()));
                        }
                    }
                    break;
            }

            return stringa;
        }

        public static string GetSottoStringa(IAmbiente Ambiente, string idCampo, string valore, TipoRicercaStringa tipoRicerca, string Alias)
        {
            return GetSottoStringa(Ambiente, idCampo, valore, tipoRicerca, false, Alias);
        }

        /// <summary>
        /// Produces a condition prefixed by AND, or by OR when IsORorAND is true, and ALL or an
        /// empty value gives an empty string. A CONTIENE value is split on commas, and each part
        /// becomes its own prefixed LIKE with no grouping parentheses, so with "a,b" and IsORorAND
        /// false every part has to appear.
        /// </summary>
        public static string GetSQLStatement(IAmbiente Ambiente, DALParametro dalParametro, bool IsORorAND)
        {
            string query = string.Empty;
            string condizioneSqlToAdd = IsORorAND ? "OR" : "AND";

            // An empty value means no filter rather than a match on empty text, so unset search
            // fields can be passed straight in.
            if (dalParametro.TipoRicerca == TipoRicercaStringa.ALL || string.IsNullOrEmpty(dalParametro.Valore))
            {
                query = string.Empty;
            }
            else if (dalParametro.TipoRicerca == TipoRicercaStringa.CONTIENE)
            {
                // Split keeps spaces and empty parts, so "a, b" searches for " B", and "a," adds a
                // "%%" pattern that matches any non-null value.
                var vett = dalParametro.Valore.Split(',');
                foreach (string s in vett)
                {
                    query += String.Format("{0} {1}", condizioneSqlToAdd,
                        GetSottoStringa(Ambiente, dalParametro.IdCampo, s, dalParametro.TipoRicerca, dalParametro.IsNumerico, dalParametro.Alias));
                }
            }
            else
            {
                query += String.Format("{0} {1}", condizioneSqlToAdd,
                    GetSottoStringa(Ambiente, dalParametro.IdCampo, dalParametro.Valore, dalParametro.TipoRicerca, dalParametro.IsNumerico, dalParametro.Alias));
            }

            return query;
        }

        /// <summary>
        /// The first flag picks the connector to the surrounding query, and the second picks the
        /// connector between the comma-separated CONTIENE parts, which are wrapped in parentheses.
        /// With false and true, "a,b" gives "AND (&lt;part a&gt;OR &lt;part b&gt;)", so either part
        /// may match while the group stays ANDed to the rest.
        /// </summary>
        public static string GetSQLStatement(IAmbiente Ambiente, DALParametro dalParametro, bool IsORorANDConAltreCondizioni, bool IsOrorANDInStringaDiRicerca)
        {
            string query = string.Empty;
            string condizioneSqlToAdd = IsORorANDConAltreCondizioni ? "OR" : "AND";
            string condizioneSqlForAdditionalFilters = IsOrorANDInStringaDiRicerca ? "OR" : "AND";

            if (dalParametro.TipoRicerca == TipoRicercaStringa.ALL || string.IsNullOrEmpty(dalParametro.Valore))
            {
                query = string.Empty;
            }
            else if (dalParametro.TipoRicerca == TipoRicercaStringa.CONTIENE)
            {
                var vett = dalParametro.Valore.Split(',');
                bool isFirst = true;
                foreach (string s in vett)
                {
                    if (isFirst)
                    {
                        query += String.Format("{0} ({1}", condizioneSqlToAdd, GetSottoStringa(Ambiente, dalParametro.IdCampo, s, dalParametro.TipoRicerca, dalParametro.IsNumerico, dalParametro.Alias));
                        isFirst = false;
                    }
                    else
                    {
                        query += String.Format("{0} {1}", condizioneSqlForAdditionalFilters, GetSottoStringa(Ambiente, dalParametro.IdCampo, s, dalParametro.TipoRicerca, dalParametro.IsNumerico, dalParametro.Alias));
                    }
                }
                // Closes the group opened on the first part. It is reached only in the CONTIENE
                // branch, so the other branches need no parenthesis.
                query += ")";
            }
            else
            {
                query += String.Format("{0} {1}", condizioneSqlToAdd, GetSottoStringa(Ambiente, dalParametro.IdCampo, dalParametro.Valore, dalParametro.TipoRicerca, dalParametro.IsNumerico, dalParametro.Alias));
            }

            return query;
        }

        /// <summary>
        /// Returns the bare condition with no leading connector, for callers that write their own
        /// AND or OR. CONTIENE parts are joined with OR but not parenthesised, so a caller that
        /// places the result next to AND conditions has to wrap it.
        /// </summary>
        public static string GetSQLStatementSenzaTipoCondizione(IAmbiente Ambiente, DALParametro dalParametro)
        {
            string query = string.Empty;

            if (dalParametro.TipoRicerca == TipoRicercaStringa.ALL || string.IsNullOrEmpty(dalParametro.Valore))
            {
                query = string.Empty;
            }
            else if (dalParametro.TipoRicerca == TipoRicercaStringa.CONTIENE)
            {
                var vett = dalParametro.Valore.Split(',');
                bool isFirst = true;
                foreach (string s in vett)
                {
                    if (isFirst)
                    {
                        query += GetSottoStringa(Ambiente, dalParametro.IdCampo, s, dalParametro.TipoRicerca, dalParametro.IsNumerico, dalParametro.Alias);
                        isFirst = false;
                    }
                    else
                    {
                        query += "OR " + GetSottoStringa(Ambiente, dalParametro.IdCampo, s, dalParametro.TipoRicerca, dalParametro.IsNumerico, dalParametro.Alias);
                    }
                }
            }
            else
            {
                query += GetSottoStringa(Ambiente, dalParametro.IdCampo, dalParametro.Valore, dalParametro.TipoRicerca, dalParametro.IsNumerico, dalParametro.Alias);
            }

            return query;
        }

        /// <summary>
        /// Same as the previous overload, except that IsORorAND chooses AND or OR between the
        /// comma-separated CONTIENE parts.
        /// </summary>
        public static string GetSQLStatementSenzaTipoCondizione(IAmbiente Ambiente, DALParametro dalParametro, bool IsORorAND)
        {
            string query = string.Empty;
            string condizioneSqlToAdd = IsORorAND ? "OR" : "AND";

            if (dalParametro.TipoRicerca == TipoRicercaStringa.ALL || string.IsNullOrEmpty(dalParametro.Valore))
            {
                query = string.Empty;
            }
            else if (dalParametro.TipoRicerca == TipoRicercaStringa.CONTIENE)
            {
                var vett = dalParametro.Valore.Split(',');
                bool isFirst = true;
                foreach (string s in vett)
                {
                    if (isFirst)
                    {
                        query += GetSottoStringa(Ambiente, dalParametro.IdCampo, s, dalParametro.TipoRicerca, dalParametro.IsNumerico, dalParametro.Alias);
                        isFirst = false;
                    }
                    else
                    {
                        query += condizioneSqlToAdd + " " + GetSottoStringa(Ambiente, dalParametro.IdCampo, s, dalParametro.TipoRicerca, dalParametro.IsNumerico, dalParametro.Alias);
                    }
                }
            }
            else
            {
                query += GetSottoStringa(Ambiente, dalParametro.IdCampo, dalParametro.Valore, dalParametro.TipoRicerca, dalParametro.IsNumerico, dalParametro.Alias);
            }

            return query;
        }

        /// <summary>
        /// Builds a query listing the distinct key values of fk.TableName that have no matching row
        /// in the referenced table, pairing each ColumnName on TB1 with its RemoteColumnName on
        /// ANA. For columns C1 to R1 and C2 to R2 it yields, one piece per line, SELECT DISTINCT
        /// TB1.C1 ,TB1.C2 FROM S.T TB1 WHERE NOT EXISTS (SELECT 1 FROM RS.RT ANA WHERE ANA.R1 =
        /// TB1.C1 AND ANA.R2 = TB1.C2 ) ORDER BY TB1.C1 ,TB1.C2. ListOfColumns needs at least one
        /// entry.
        /// </summary>
        public static string GetSQLXRecordMancantiInForeignKey(ForeignKey fk)
        {
            string selectStatement = "SELECT DISTINCT";
            string statementFragment = string.Empty;

            //serve per caso in cui la fk è multi campo
            for (int i = 0; i < fk.ListOfColumns.Count; i++)
            {
                // The comma goes in front of every column after the first, so no trailing comma
                // has to be removed.
                if (i == 0)
                {
                    statementFragment = string.Empty;
                }
                else
                {
                    statementFragment = ",";
                }
                statementFragment = statementFragment + "TB1." + fk.ListOfColumns[i].ColumnName;

                AccodaSQLStatement(ref selectStatement, statementFragment);
            }

            AccodaSQLStatement(ref selectStatement, "FROM");

            // Both tables are qualified with their schema; TB1 is the referencing table and ANA
            // the referenced one.
            statementFragment = fk.SchemaName + '.' + fk.TableName + " TB1";
            AccodaSQLStatement(ref selectStatement, statementFragment);

            AccodaSQLStatement(ref selectStatement, "WHERE");

            AccodaSQLStatement(ref selectStatement, "NOT EXISTS (SELECT 1");
            AccodaSQLStatement(ref selectStatement, "FROM");
            statementFragment = fk.RemoteSchemaName + '.' + fk.RemoteTableName + " ANA";
            AccodaSQLStatement(ref selectStatement, statementFragment);

            AccodaSQLStatement(ref selectStatement, "WHERE");
            // The first join predicate gets padding instead of AND, so the AND chain starts from
            // the second column. Rows whose key columns are NULL are also listed, because an
            // equality with NULL never finds a match.
            for (int i = 0; i < fk.ListOfColumns.Count; i++)
            {
                if (i == 0)
                {
                    statementFragment = "    ";
                }
                else
                {
                    statementFragment = "AND ";
                }
                statementFragment = statementFragment + " ANA." + fk.ListOfColumns[i].RemoteColumnName + " =  TB1." + fk.ListOfColumns[i].ColumnName;

                AccodaSQLStatement(ref selectStatement, statementFragment);
            }

            AccodaSQLStatement(ref selectStatement, ")");


            AccodaSQLStatement(ref selectStatement, "ORDER BY");
            for (int i = 0; i < fk.ListOfColumns.Count; i++)
            {
                if (i == 0)
                {
                    statementFragment = string.Empty;
                }
                else
                {
                    statementFragment = ",";
                }
                statementFragment = statementFragment + "TB1." + fk.ListOfColumns[i].ColumnName;

                AccodaSQLStatement(ref selectStatement, statementFragment);
            }

            return selectStatement;
        }


        /// <summary>
        /// Returns a parenthesised, comma-separated list of quoted CodiceInterno values, one per
        /// line, such as "( " then 'A1' then ,'A2' then ")". It has no column or IN, so the caller
        /// writes those. An empty list gives just the two parentheses, and the list must not be
        /// null.
        /// </summary>
        public static string GetFiltroAgenti(List<Agente> la)
        {
            string stringaFiltro = string.Empty;

            string statFrag = "( ";

            AccodaSQLStatement(ref stringaFiltro, statFrag);

            int cont = 0;
            foreach (Agente ag in la)
            {
                statFrag = "'" + EscapeSqlLiteral(ag.CodiceInterno) + "'";
                if (cont > 0)
                {
                    statFrag = "," + statFrag;
                }
                cont++;

                AccodaSQLStatement(ref stringaFiltro, statFrag);
            }

            AccodaSQLStatement(ref stringaFiltro, ")");

            return stringaFiltro;
        }

        /// <summary>
        /// Esempio di uso di questa funzione: 
        /// select * from myclient where 1 = 1 <GetFiltroAgenti> and ... 
        /// </summary>
        /// <param name="AgentiCoinvolti"></param>
        /// <returns></returns>    
        public static string GetFiltroAgenti(List<Agente> AgentiCoinvolti, string prefisso)
        {
            // A null or empty list gives an empty string, so the query is left unfiltered rather
            // than matching nothing. Otherwise the result is "AND <prefisso>.CANAG_SAGEN IN (",
            // then the quoted, escaped codes one per line, then a closing parenthesis.
            string stringaFiltro = string.Empty;

            if (AgentiCoinvolti != null && AgentiCoinvolti.Count > 0)
            {
                // inizio, costruisco il primo pezzo
                stringaFiltro = "AND " + prefisso + ".CANAG_SAGEN IN (";

                bool primo = true;

                foreach (Agente ag in AgentiCoinvolti)
                {
                    if (primo)
                    {
                        // The leading space or comma is part of each item, so the first code has
                        // no comma before it.
                        AccodaSQLStatement(ref stringaFiltro, " '" + EscapeSqlLiteral(ag.CodiceInterno) + "'");
                        primo = false;
                    }
                    else AccodaSQLStatement(ref stringaFiltro, ", '" + EscapeSqlLiteral(ag.CodiceInterno) + "'");
                }

                AccodaSQLStatement(ref stringaFiltro, ")");
            }

            return stringaFiltro;
        }

        /// <summary>
        /// Filters through the address table: the EXISTS looks for an active MYINDCLI row, with
        /// BDELE_SCLIE and BDELE_SINDI both 'S', for the same company, client and address as the
        /// outer row, and then applies the agent IN list to that row through alias INA. A null or
        /// empty list returns an empty string, so no EXISTS is added.
        /// </summary>
        public static string GetFiltroAgentiConEXISTS(List<Agente> AgentiCoinvolti, string prefisso)
        {
            string stringaFiltro = string.Empty;

            if (AgentiCoinvolti != null && AgentiCoinvolti.Count > 0)
            {
                // Inizio
                stringaFiltro = @"AND EXISTS (SELECT 
                                                     1
                                                 FROM
                                                     MYINDCLI INA 
                                                 WHERE
                                                     INA.CSOCI = " + prefisso + @".CSOCI
            AND INA.CANAG_SCLIE = " + prefisso + @".CANAG_SCLIE
            AND INA.CINDI_DCLIE = " + prefisso + @".CINDI_DCLIE
            AND INA.BDELE_SCLIE = 'S'
                                                 AND INA.BDELE_SINDI = 'S'";

                // Reuses the IN-list builder with alias INA. Its result starts with AND, so it
                // chains after the last condition of the subquery.
                string stringaFiltroResult = GetFiltroAgenti(AgentiCoinvolti, "INA");

                AccodaSQLStatement(ref stringaFiltro, stringaFiltroResult);

                AccodaSQLStatement(ref stringaFiltro, ")");
            }

            return stringaFiltro;
        }

        /// <summary>
        /// Each pair becomes a client test on Valore1, or a client-and-address test when Valore2 is
        /// set, and the tests are ORed inside "AND ( ... )". With pairs (C1, empty) and (C2, I2)
        /// and prefix P, the body reads (P .CANAG_SCLIE = 'C1') OR (P .CANAG_SCLIE = 'C2' AND
        /// P.CINDI_DCLIE = 'I2'). A null or empty list gives an empty string.
        /// </summary>
        public static string GetFiltroClientiIndirizzi(List<CoppiaStringhe> ListaClientiIndirizzo, string prefisso)
        {
            string stringaFiltro = string.Empty;

            if (ListaClientiIndirizzo != null && ListaClientiIndirizzo.Count > 0)
            {
                string statFrag = string.Empty;

                stringaFiltro = "AND ( ";
                int cont = 0;
                foreach (CoppiaStringhe cl in ListaClientiIndirizzo)
                {
                    if (string.IsNullOrEmpty(cl.Valore2))
                    {
                        statFrag = "(" + prefisso + " .CANAG_SCLIE = '" + EscapeSqlLiteral(cl.Valore1) + "')";
                    }
                    else
                    {
                        statFrag = "(" + prefisso + " .CANAG_SCLIE = '" + EscapeSqlLiteral(cl.Valore1) + "' AND " + prefisso + ".CINDI_DCLIE = '" + EscapeSqlLiteral(cl.Valore2) + "')";
                    }

                    // OR is prefixed from the second pair on, so the group never starts with a
                    // connector.
                    if (cont != 0)
                    {
                        statFrag = "OR " + statFrag;
                    }
                    cont++;

                    AccodaSQLStatement(ref stringaFiltro, statFrag);
                }

                AccodaSQLStatement(ref stringaFiltro, ")");
            }

            return stringaFiltro;
        }

        /// <summary>
        /// Correlates the MYINDCLI row to the outer row only by company and client, not by address.
        /// The EXISTS therefore holds when any active address of that client satisfies the pair
        /// list, and the outer row's own address is not tested.
        /// </summary>
        public static string GetFiltroClientiIndirizziConEXISTS(List<CoppiaStringhe> ListaClientiIndirizzo, string prefisso)
        {
            string stringaFiltro = string.Empty;

            if (ListaClientiIndirizzo != null && ListaClientiIndirizzo.Count > 0)
            {
                stringaFiltro = @"AND EXISTS (SELECT 
                                                     1
                                                 FROM
                                                     MYINDCLI INA 
                                                 WHERE
                                                     INA.CSOCI = " + prefisso + @".CSOCI
            AND INA.CANAG_SCLIE = " + prefisso + @".CANAG_SCLIE
            AND INA.BDELE_SCLIE = 'S'
                                                 AND INA.BDELE_SINDI = 'S'";

                string stringaFiltroResult = GetFiltroClientiIndirizzi(ListaClientiIndirizzo, "INA");

                AccodaSQLStatement(ref stringaFiltro, stringaFiltroResult);

                AccodaSQLStatement(ref stringaFiltro, ")");
            }

            return stringaFiltro;
        }

        /// <summary>
        /// Only the exact text "N" reads as false; DBNull, "S", "n" and any other value read as
        /// true.
        /// </summary>
        public static bool GetBooleanWithDefaultTrue(object parameter)
        {
            if (parameter.Equals(DBNull.Value))
            {
                return true;
            }
            else
            {
                return parameter.ToString() != "N";
            }
        }

        public static string GetNomeTabellaPersonalizzataFromNomeTabella(string nomeTabella)
        {
            return nomeTabella + SuffissoXTabellePersonalizzate;
        }

        public static string GetNomeTabellaInterfacciaFromNomeTabella(string nomeTabella)
        {
            return nomeTabella + SUFFISSO_X_TABELLE_INTERFACCIA;
        }

        #region Scheda Cliente MOD.19.21

        /// <summary>
        /// Always returns an EXISTS over MYINDCLI, tied to the company, client and address of the
        /// outer row and limited to active rows. Each non-empty code (nation, region, province,
        /// zone) adds an equality test. With every code empty, the filter still requires that a
        /// matching active address row exists.
        /// </summary>
        public static string GetFiltroClientiGeografico(string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string alias)
        {
            string solutionString = @"AND EXISTS (SELECT
                                                        1
                                                  FROM 
                                                        MYINDCLI IND
                                                  WHERE
                                                        IND.CSOCI = " + alias + @".CSOCI
                                                        AND IND.BDELE_SCLIE = 'S'
                                                        AND IND.BDELE_SINDI = 'S'
                                                        AND IND.CANAG_SCLIE = " + alias + @".CANAG_SCLIE
                                                        AND IND.CINDI_DCLIE = " + alias + @".CINDI_DCLIE";

            if (!string.IsNullOrEmpty(codiceNazione))
            {
                AccodaSQLStatement(ref solutionString, "AND IND.CNAZI = '" + EscapeSqlLiteral(codiceNazione) + "'");
            }
            if (!string.IsNullOrEmpty(codiceRegione))
            {
                AccodaSQLStatement(ref solutionString, "AND IND.CREGI = '" + EscapeSqlLiteral(codiceRegione) + "'");
            }
            if (!string.IsNullOrEmpty(codiceProvincia))
            {
                AccodaSQLStatement(ref solutionString, "AND IND.CPROV = '" + EscapeSqlLiteral(codiceProvincia) + "'");
            }
            if (!string.IsNullOrEmpty(codiceZona))
            {
                AccodaSQLStatement(ref solutionString, "AND IND.CZONA = '" + EscapeSqlLiteral(codiceZona) + "'");
            }

            AccodaSQLStatement(ref solutionString, ")");

            return solutionString;
        }

        /// <summary>
        /// The activity category takes precedence, so when codiceCategoriaAttivita is set,
        /// codiceCategoriaStatistica is ignored. The statistical path joins MYCLIENT to MYCATATT on
        /// company and activity category and tests CCATE_SSTAT. With both codes empty the result is
        /// an empty string.
        /// </summary>
        public static string GetFiltroClientiPerCategoriaAttivita(string codiceCategoriaStatistica, string codiceCategoriaAttivita, string alias)
        {
            string stringaFiltro = string.Empty;
            if (!string.IsNullOrEmpty(codiceCategoriaAttivita))
            {
                stringaFiltro = @"AND EXISTS (SELECT
                                                        1
                                                 FROM
                                                        MYCLIENT CLI
                                                 WHERE
                                                        CLI.CSOCI = " + alias + @".CSOCI
                                                        AND CLI.BDELE_SCLIE = 'S'
                                                        AND CLI.BDELE_SANAG = 'S'
                                                        AND CLI.CANAG_SCLIE = " + alias + @".CANAG_SCLIE
                                                        AND CLI.CCATE_SATTI = '" + EscapeSqlLiteral(codiceCategoriaAttivita) + "')";
            }
            else if (!string.IsNullOrEmpty(codiceCategoriaStatistica))
            {
                stringaFiltro = @"AND EXISTS (SELECT
                                                        1
                                                 FROM
                                                        MYCLIENT CLI,
                                                        MYCATATT CAT
                                                 WHERE 
                                                        CLI.CSOCI = " + alias + @".CSOCI
                                                        AND CLI.BDELE_SCLIE = 'S'
                                                        AND CLI.BDELE_SANAG = 'S'
                                                        AND CLI.CANAG_SCLIE = " + alias + @".CANAG_SCLIE
                                                        AND CAT.CSOCI = CLI.CSOCI
                                                        AND CAT.CCATE_SATTI = CLI.CCATE_SATTI
                                                        AND CAT.CCATE_SSTAT = '" + EscapeSqlLiteral(codiceCategoriaStatistica) + "')";
            }
            return stringaFiltro;
        }

        /// <summary>
        /// Writes the same S and N convention that GetValue_bool and GetBoolean read back.
        /// </summary>
        public static string GetNormalizedString(bool input)
        {
            if (!input)
                return "N";
            return "S";
        }

        /// <summary>
        /// Escapes quotes with a backslash, so "O'X" becomes "O\'X", unlike EscapeSqlLiteral, which
        /// doubles them. Null or empty input gives an empty string.
        /// </summary>
        public static string GetNormalizedString(string input)
        {
            if (string.IsNullOrEmpty(input))
                return string.Empty;
            return input.Replace("'", "\\'");
        }

        #endregion

        /// <summary>
        /// Accoda solo la porzione di statement con EXISTS su MYARXGRU filtrato per codice gruppo articolo (se il parametro è vuoto non fa nulla); 
        /// la sotto stringa è generica e deve essere accodata all' interno della query finale della storia insieme alle clausole and dei filtri (ce ne possono 
        /// essere altri oltre a quello sul codice gruppo); 
        /// </summary>
        /// <param name="queryString"></param>
        /// <param name="codiceGruppoArticolo"></param>
        /// <param name="alias"></param>
        public static void AccodaCondizioneXGruppoArticoloSeValorizzato(ref string queryString, string codiceGruppoArticolo, string alias)
        {
            // Nothing is appended for a null or empty group code. The fragment ties MYARXGRU to
            // the outer row by company and item through alias and requires an active row with
            // BDELE = 'S'.
            if (string.IsNullOrEmpty(codiceGruppoArticolo)) return;
            AccodaSQLStatement(ref queryString, @"AND EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYARXGRU GRU
                                                    WHERE
                                                        GRU.CSOCI = " + alias + @".CSOCI
                                                    AND GRU.OARTI = " + alias + @".OARTI
                                                    AND GRU.CGRUP_DARTI = '" + EscapeSqlLiteral(codiceGruppoArticolo) + @"'
                                                    AND GRU.BDELE = 'S'");
        }

        /// <summary>
        /// Accoda solo la porzione di statement filtrato per lista codici interni agenti (facoltativa); 
        /// la sotto stringa è generica e deve essere accodata all' interno della query finale della storia insieme alle clausole and dei filtri; 
        /// </summary>
        /// <param name="queryString"></param>
        /// <param name="codiciAgenteInterno"></param>
        /// <param name="alias"></param>
        public static void AccodaCondizioneXListaCodiciInterniAgenteSeValorizzata(ref string queryString, List<string> codiciAgenteInterno, string alias)
        {
            // A null or empty list leaves the query unchanged. Each code is escaped and quoted,
            // and the codes are joined by a comma plus a line break, so alias A with codes X and Y
            // gives "AND A.CANAG_SAGEN IN ('X'," then 'Y') on the next line. A null code becomes
            // ''.
            if (codiciAgenteInterno == null || !codiciAgenteInterno.Any()) return;
            AccodaSQLStatement(ref queryString, "AND " + alias+ ".CANAG_SAGEN IN (" + string.Join("," + Environment.NewLine, 
                codiciAgenteInterno.Select(x => "'" + EscapeSqlLiteral(x) + "'").ToList()) + ")");
        }

        /// <summary>
        /// trasforma lista di strine in formato csv
        /// </summary>
        public static string GetStringaSqlFromListaStringhe(List<string> listaStringhe)
        {
            // Returns a parenthesised list of escaped, quoted strings for use after IN, so ["a",
            // "b'c"] gives ('a','b''c'). An empty list gives "()" and a null list throws.
            string stringaSql = "(";

            for (int i = 0; i < listaStringhe.Count; i++)
            {
                string str = listaStringhe[i];

                stringaSql += "'" + EscapeSqlLiteral(str) + "'";

                // The comma is added after every item except the last, so the list never ends with
                // a separator.
                if (i != listaStringhe.Count - 1)
                {
                    stringaSql += ",";
                }
            }

            stringaSql += ")";

            return stringaSql;
        }


    }
}
