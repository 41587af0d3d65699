/*
 * Parses an upper-cased filter string into a tree of FilterCondition nodes, tests features of a
 * TM4Layer against it and returns the matches as a TM4FtrSet. The constructor builds the tree
 * once: parseCondition splits on top-level AND or OR and reads each leaf with splitSimpleCondition
 * and parseTag. Apply asks getIndexSearchValue whether the tree pins the first field to a literal
 * and then walks the sorted index or scans the whole feature table. Either way evaluate decides
 * each feature, and any exception inside it counts as a non-match.
 */
using System;
using System.Collections;

namespace DORRELIO.WelveNia.TM4 {
	public class FtrFilter {
		TM4Layer			m_tml;						// layer with features
		/// <summary>
		/// Root of the parsed tree; leaves compare two operands, inner nodes join two nested
		/// conditions with AND or OR.
		/// </summary>
		FilterCondition		m_condition;				// parse filter condition
		

		public FtrFilter(string filter, TM4Layer tml) {
			m_tml = tml;
			// must upcase filter since operators and field names are matched in upper case
			filter = filter.ToUpper();
			parseCondition(filter, out m_condition);
		}

		/// <summary>
		/// Returns "=" or "LIKE" with the literal in val when the root, or the left side of a root
		/// AND, compares field 0 with a literal, else null; NAME LIKE 'AB%' AND POP &gt; 5, with
		/// NAME as string field 0, gives "LIKE" and AB.
		/// </summary>
		private string getIndexSearchValue(out object val) {
			// check if query is all based on the first field (must be indexed for us to use this)
			FilterCondition c = m_condition;
			val = null;
			bool _once = true;
			for (;;) {
				// equality on first field
				if (c.op == "=") {	
					if (c.typ1 == ConditionObjectTypes.FieldIndex && (int)c.obj1 == 0 && c.typ2 == ConditionObjectTypes.Value) {			// field=value
						val  = TMFtr.convertFieldTo(c.obj2, m_tml.m_flds[0].returntype);
						return "=";
					}
					else if (c.typ2 == ConditionObjectTypes.FieldIndex && (int)c.obj2 == 0 && c.typ1 == ConditionObjectTypes.Value) {		// value=field
						val = TMFtr.convertFieldTo(c.obj1, m_tml.m_flds[0].returntype);
						return "=";
					}
				}
				if (c.op == "LIKE" && m_tml.m_flds[0].returntype == typeof(string)) {	// must be string type too
					if (c.typ1 == ConditionObjectTypes.FieldIndex && (int)c.obj1 == 0 && c.typ2 == ConditionObjectTypes.Value && c.obj2 is string) {			// field LIKE value
						string val2 = (string)c.obj2;
						// A leading % asks for a suffix or inner match that a sorted index cannot
						// narrow, so that case falls through to a full scan; otherwise trailing %
						// signs are removed, so 'AB%' gives the prefix AB.
						if (val2 .Length > 0 && val2[0] != '%') {			// want prefix search
							val = val2.TrimEnd('%');	// remove trailing %
							return "LIKE";
						}
					}
					else if (c.typ2 == ConditionObjectTypes.FieldIndex && (int)c.obj2 == 0 && c.typ1 == ConditionObjectTypes.Value && c.obj1 is string) {	// value LIKE field
						string val2 = (string)c.obj1;
						if (val2 .Length > 0 && val2[0] != '%') {			// want prefix search
							val = val2.Replace("%", "");	// remove %
							return "LIKE";
						}
					}
				}

				// Descends at most once, into the left side of a root AND; narrowing by that side
				// alone is enough because an AND needs it true, and Apply still evaluates the
				// whole tree on each candidate.
				if (_once) {
					if (c.op == "AND" && c.typ1 == ConditionObjectTypes.NestedCondition) {
						_once = false;
						c = (FilterCondition)c.obj1;
					}
					else {
						break;
					}
				}
				else {
					break;
				}
			}

			// cant use field indexed search
			return null;
		}


		/// <summary>
		/// Returns a TM4FtrSet of indices into the layer's feature table, in index order on the
		/// indexed path and in table order on the scan path.
		/// </summary>
		public TM4FtrSet Apply()  {
			// apply query condition to layer and get result
			ArrayList features = new ArrayList();
			
			FRecord f = null;
			object val;

			string quick = getIndexSearchValue(out val);

			if (quick != null) {
				// want approximate matching by trimming %
				if (quick == "=" || quick == "LIKE") {		// this query can use index

					// perform indexed search
					object[] t = new object[1];
					t[0] = val;
					string val2 = val.ToString();
					// do a full index search
					// this would not be needed and would be faster if
					// we had a GetNameIndex that returned an exact match search
					int tmplow = m_tml.IndexedSearch(t);
					// Walks forward through the index and stops at the first record whose first
					// field no longer matches, relying on matching records lying together from
					// tmplow onward.
					for (int num=tmplow;  num<m_tml.m_ftrIndex.Length;  num++) {
						f = (FRecord)m_tml.m_ftrTable[m_tml.m_ftrIndex[num]];
						if (quick == "=") {			// compare string and number fields
							if (string.Compare(f.fields[0].ToString(), val2, true) != 0)
								break;
						}
						else {						// check that record string starts with search string
							// Compares only the first val2.Length characters case-insensitively;
							// for prefix AB a record ABC continues the walk and ACE ends it.
							if (string.Compare((string)f.fields[0], 0, val2, 0, val2.Length, true) != 0) 
								// means the string started unequall, can quit search now
								break;
						}
						// The whole condition is still evaluated, so other AND terms and the exact
						// LIKE pattern are applied to each candidate.
						if (evaluate(m_condition, f)) {
							features.Add(m_tml.m_ftrIndex[num]);
						}
					}

					return new TM4FtrSet(m_tml, features);
				}
			}

			// an unindexed search
			// need to iterate through all features
			for (int num=0;  num<m_tml.m_ftrTable.Count;  num++) {
				f = (FRecord)m_tml.m_ftrTable[num];
				// skip deleted features
				if (f.deleted)
					continue;

				if (evaluate(m_condition, f))  {
					features.Add(num);
				}
			}
			return new TM4FtrSet(m_tml, features);
		}

		/// <summary>
		/// Returns true only when the feature satisfies the node; a missing operand kind, an
		/// unknown operator, an unsupported type or any exception, caught below, gives false.
		/// </summary>
		private bool evaluate(FilterCondition condition, FRecord f) {
			// evaluate an expression based on a single feature

			try {
				// here we evaluate operations between simple values or simple values and field values
				if (condition.op != "AND" && condition.op != "OR") {		// compare 2 values
					// get field values for evaluation
					object o1;
					if (condition.typ1 == ConditionObjectTypes.FieldIndex) {
						o1 = f.fields[(int)condition.obj1];
					}
					else if (condition.typ1 == ConditionObjectTypes.Value) {
						o1 = condition.obj1;
					}
					else
						return false;

					// The left operand's runtime type decides the comparison and the right operand
					// is converted to it, except that against an Int32 or Byte value it is left as
					// is for the double comparison; a null left value throws here and evaluates false.
					System.Type type = o1.GetType();
					
					object o2;
					if (condition.typ2 == ConditionObjectTypes.FieldIndex)
						o2 = f.fields[(int)condition.obj2];
					else if (condition.typ2 == ConditionObjectTypes.Value) 
						o2 = condition.obj2;
					else
						return false;

					if (type != typeof(System.Int32) && type != typeof(System.Byte))
						o2 = Convert.ChangeType(o2, type);

					// if both fields are strings, do string comparison
					// otherwise treat them as doubles
					double d1 = 0.0;
					string s1 = "";
					string s2;
					if (type == s1.GetType()) {					// could be string
						s1 = (string)o1;
						s2 = (string)o2;

						// field names are upcase when searching
						if (condition.typ1 == ConditionObjectTypes.FieldIndex)
							s1 = s1.ToUpper();
						if (condition.typ2 == ConditionObjectTypes.FieldIndex)
							s2 = s2.ToUpper();

						if (condition.op == "=")
							return s1.Equals(s2);
						else if (condition.op == "<")
							return s1.CompareTo(s2) < 0;
						else if (condition.op == "<=")
							return s1.CompareTo(s2) <= 0;
						else if (condition.op == ">")
							return s1.CompareTo(s2) > 0;
						else if (condition.op == ">=")				
							return s1.CompareTo(s2) >= 0;
						else if (condition.op == "<>")
							return !s1.Equals(s2);
						else if (condition.op == "LIKE") {
							// can have embedded pattern matchers
							bool start = s2[0] == '%';
							// Only a leading or trailing % acts as a wildcard: '%AB%' tests for AB
							// anywhere, '%AB' for a suffix, 'AB%' for a prefix, and a % elsewhere
							// is matched literally.
							if (start)
								s2 = s2.Substring(1);												// remove % from beginning
							// A pattern of a lone % is empty after the first strip, so this
							// indexing throws and the catch yields false.
							bool end = s2[s2.Length - 1] == '%';
							if (end)		
								s2 = s2.Substring(0, s2.Length - 1);								// remove % from end

							if (start && end) 
								return s1.IndexOf(s2) >= 0;											// in the middle
							else if (start && !end) 
								return s1.EndsWith(s2);												// at the end
							else if (!start && end) 
								return s1.StartsWith(s2);											// at the beginning
							else 
								return s1.Equals(s2);												// equality due to %'s

						}
						else
							return false;
					}

					// not string, use numeric comparison
					d1 = 0.0;
					// Double, Int32, Single and Byte are compared as doubles; any other type goes
					// on to the DateTime and TimeSpan checks and otherwise gives false.
					if (type == typeof(System.Double) || type == typeof(System.Int32) || type == typeof(System.Single) ||  type == typeof(System.Byte)) {
						d1 = (double)Convert.ChangeType(o1, typeof(double));
						double d2c = (double)Convert.ChangeType(o2, typeof(double));
						if (condition.op == "=") 	
							return d1 == d2c;
						else if (condition.op == "<") 
							return d1 < d2c;
						else if (condition.op == "<=") 
							return d1 <= d2c;
						else if (condition.op == ">") 
							return d1 > d2c;
						else if (condition.op == ">=") 			
							return d1 >= d2c;
						else if (condition.op == "<>") 
							return d1 != d2c;
						else 
							return false;
					}

					DateTime dt = new DateTime(0);
					// test for a datetime comparison
					if (type == dt.GetType()) {
						dt = (DateTime)o1;
						DateTime d2c = (DateTime)o2;

						if (condition.op == "=") 	
							return dt == d2c;
						else if (condition.op == "<") 
							return dt < d2c;
						else if (condition.op == "<=") 
							return dt <= d2c;
						else if (condition.op == ">") 
							return dt > d2c;
						else if (condition.op == ">=") 			
							return dt >= d2c;
						else if (condition.op == "<>") 
							return dt != d2c;
						else 
							return false;
					}

					TimeSpan ts = new TimeSpan(0);
					// test for a TimeSpan Comparison
					if (type == ts.GetType()) {
						ts = (TimeSpan)o1;
						TimeSpan d2c = (TimeSpan)o2;

						if (condition.op == "=") 	
							return ts == d2c;
						else if (condition.op == "<") 
							return ts < d2c;
						else if (condition.op == "<=") 
							return ts <= d2c;
						else if (condition.op == ">") 
							return ts > d2c;
						else if (condition.op == ">=") 			
							return ts >= d2c;
						else if (condition.op == "<>") 
							return ts != d2c;
					}

					// in case all tests fail
					return false;
				}
				else if (condition.typ1 == ConditionObjectTypes.NestedCondition && condition.typ2 == ConditionObjectTypes.NestedCondition) {		// conditional operation
					// ORs and ANDs operations
					bool cond = evaluate((FilterCondition)condition.obj1, f);
					// Short-circuits: a false left side ends an AND and a true left side ends an
					// OR without evaluating the right side.
					if (cond == false && condition.op == "AND") {
						return false;
					}

					// if the condition is an OR, then if the first condition portion is true, we are done
					if (condition.op == "OR") {
						if (cond)
							return true;
					}

					bool cond2 = evaluate((FilterCondition)condition.obj2, f);

					if (condition.op == "AND")					// and the cond's
						return cond && cond2;
					else if (condition.op == "OR")				// or the cond's
						return cond || cond2;
				}
				else
					return false;
			} catch {
			}

			return false;
		}

		/// <summary>
		/// split the filter into nested conditions and operands
		/// </summary>
		private bool parseCondition(string filter, out FilterCondition condition) {
			// Recurses on both sides of each split; since the split takes the first top-level
			// operator from the left, A=1 AND B=2 OR C=3 parses as A=1 AND (B=2 OR C=3), with no
			// AND-over-OR precedence. Errors surface as exceptions.
			condition = new FilterCondition();

			// try to split filter into two condition strings joined by an operator
			string s1;
			string s2;
			string op;
			int parts = splitCompoundCondition(filter, out s1, out s2, out op);

			// Negative counts are the split errors: -1 for two separate top-level groups, -2 for
			// an extra ), -3 for an unclosed ( and -4 for an unclosed quote or field bracket.
			if (parts <= 0) {
				throw new Exception("No conditions found in filter \"" + filter + "\" (" + parts.ToString() + ")");
			}
			if (parts == 1) {	// try to split the condition into a value or field, an operand and another value or field
				return splitSimpleCondition(s1, ref condition);
			}

			FilterCondition sub;
			parseCondition(s1, out sub);			// parse first portion
			condition.obj1 = sub;
			condition.typ1 = ConditionObjectTypes.NestedCondition;
			condition.op = op;

			parseCondition(s2, out sub);			// parser second portion
			condition.obj2 = sub;
			condition.typ2 = ConditionObjectTypes.NestedCondition;
			return true;
		}


		/// <summary>
		/// Consumes one operand from the front of filter and returns its kind, putting a field
		/// number or a double or string literal in obj; fields are written in backticks, square
		/// brackets or bare, and an unknown name throws.
		/// </summary>
		private ConditionObjectTypes parseTag(ref string filter, ref object obj) {
			int end;
			if (filter[0] == '`') {
				end = filter.IndexOf('`', 1);
				if (end < 0) {
					throw new Exception("No terminating ` found at \"" + filter + "\"");
				}
				// this is a field name
				int tmpnum = m_tml.getFieldNum(filter.Substring(1, end-1));
				if (tmpnum >= 0) {
					filter = filter.Substring(end + 1);
					obj = tmpnum;
					return ConditionObjectTypes.FieldIndex;
				}
				throw new Exception("No field name matches \"" + filter + "\"");
			}
			if (filter[0] == '[') {
				end = filter.IndexOf(']', 1);
				if (end < 0) {
					throw new Exception("No terminating ] found at \"" + filter + "\"");
				}
				// this is a field name
				int tmpnum = m_tml.getFieldNum(filter.Substring(1, end-1));
				if (tmpnum >= 0) {
					filter = filter.Substring(end + 1);
					obj = tmpnum;
					return ConditionObjectTypes.FieldIndex;
				}
				throw new Exception("No field name matches \"" + filter + "\"");
			}
			// A bare name runs to the first character that is not a letter, digit or underscore,
			// so POP>5 yields POP and leaves >5.
			if (Char.IsLetter(filter[0])) {
				// unterminated field name, must be followed by non letter or digit
				for (end=0;  end<filter.Length;  end++) {
					if (!Char.IsLetterOrDigit(filter[end]) && filter[end] != '_')
						break;
				}
				int tmpnum = m_tml.getFieldNum(filter.Substring(0, end));
				if (tmpnum >= 0) {
					filter = filter.Substring(end);
					obj = tmpnum;
					return ConditionObjectTypes.FieldIndex;
				}
				throw new Exception("No field name matches \"" + filter + "\"");
			}

			if (Char.IsNumber(filter[0]) || filter[0] == '.' || filter[0] == '-' || filter[0] == '+') {
				// parse a number
				for (end=0;  end<filter.Length;  end++) {
					if (!Char.IsNumber(filter[end]) && filter[end] != '.' && filter[end] != '-' && filter[end] != '+')
						break;
				}
				try {
					obj = Convert.ToDouble(filter.Substring(0, end), System.Globalization.CultureInfo.InvariantCulture);
				}catch{
					filter = filter.Substring(end);
					throw;
				}
				filter = filter.Substring(end);
				return ConditionObjectTypes.Value;
			}
			// A doubled quote inside the literal is collapsed to one, so 'O''B' gives O'B; a
			// missing closing quote returns NULL, which splitSimpleCondition rejects.
			if (filter[0] == '\'') {
				// parse a string
				// must handle embeded double ''
				int start = 1;
				for (;;) {
					end = filter.IndexOf('\'', start);
					if (end < 0)
						return ConditionObjectTypes.NULL;
					if (filter.Length > end + 1 && filter[end+1] == '\'') {
						// this quote is embedded, remove it and try again
						filter = filter.Remove(end, 1);
						start = end+1;
						continue;
					}
					else
						break;
				}
				
				obj = filter.Substring(1, end-1);
				filter = filter.Substring(end + 1);
				return ConditionObjectTypes.Value;
			}
			throw new Exception("Unable to parse \"" + filter + "\"");
		}

		/// <summary>
		///  Split a condition on a possible operator
		/// </summary>
		private bool splitSimpleCondition(string filter, ref FilterCondition condition) {
			// first tag must be field name or value
			filter = filter.Trim();
			condition.typ1 = parseTag(ref filter, ref condition.obj1);
			if (condition.typ1 == ConditionObjectTypes.NULL)
				throw new Exception("Left Value in filter condition is NULL");

			// second tag must be an operator
			filter = filter.Trim();

			// Two-character operators are tested before their one-character prefixes, < after <=
			// and <>, > after >=; >< is accepted as a spelling of <>.
			if (filter.StartsWith("=")) {
				condition.op = "=";
			}
			else if (filter.StartsWith("<=")) {
				condition.op = "<=";
			}
			else if (filter.StartsWith("<>")) {
				condition.op = "<>";
			}
			else if (filter.StartsWith("<")) {
				condition.op = "<";
			}
			else if (filter.StartsWith(">=")) {
				condition.op = ">=";
			}
			else if (filter.StartsWith("><")) {
				condition.op = "<>";
			}
			else if (filter.StartsWith(">")) {
				condition.op = ">";
			}
			else if (filter.StartsWith("LIKE")) {
				condition.op = "LIKE";
			}
			else {
				throw new Exception("Unrecognized operator at \"" + filter + "\"");
			}

			filter = filter.Substring(condition.op.Length);

			// third tag must be field name or value
			filter = filter.Trim();
			condition.typ2 = parseTag(ref filter, ref condition.obj2);
			if (condition.typ2 == ConditionObjectTypes.NULL)
				throw new Exception("Right Value in filter condition is NULL");

			return true;
		}


		/// <summary>
		/// Attempt to parse a condition that may be combined with AND or OR
		/// </summary>
		private int splitCompoundCondition(string filter, out string part1, out string part2, out string op) {
			char c = '\0';
			part1 = "";
			part2 = "";
			op = "";

			// With no top-level operator but a parenthesized group, the group's contents are
			// rescanned: (A=1 OR B=2) gives p1 0 and p2 11, so the second pass splits A=1 OR B=2.
			for (;;) {
				// try to split the filter along an "AND" or "OR" in the middle,, dealing with parens and quotes and fields
				int parens	= 0;
				int p1 = -1;	// open paren
				int p2 = -1;	// close paren

				for (int n=0;  n<filter.Length;  n++) {
					// deal with quotes and parens first
					if (c != '\0') {
						if (filter[n] == c) {
							if (filter[n] == '\'' && filter.Length > n+1 && filter[n+1] == '\'') {
								n++;		// skip this '
							}
							else
								c = '\0';							// end of string or enclosed field
							continue;
						}
					}
					else {
						if (filter[n] == '\'') {
							// start of string
							c = '\'';
							continue;
						}
						if (filter[n] == '[') {
							// start enclosed field name
							c = ']';
							continue;
						}
						if (filter[n] == '`') {
							// start enclosed field name
							c = '`';
							continue;
						}
						if (filter[n] == '(') {
							//start an expression, must end or return error
							if (parens == 0 && p1 >= 0)	
								return -1;				// not continguous exressions
							parens++;
							if (parens == 1) {
								p1 = n;
							}
							continue;
						}
						if (filter[n] == ')') {
							// end an expression
							parens--;
							if (parens == 0) {
								p2 = n;
							}
							if (parens < 0)
								return -2;							// something wrong with parens
						}

						// AND counts only as a whole word, with no letter, digit or underscore on
						// either side, so names such as BRAND or ANDES do not split the filter.
						if (parens == 0 && n + 2 < filter.Length && filter.Substring(n, 3) == "AND") {
							if (n == 0 || (!Char.IsLetterOrDigit(filter[n-1]) && filter[n-1] != '_')) {
								if (n+3 >= filter.Length || (!Char.IsLetterOrDigit(filter[n+3]) && filter[n+3] != '_')) {
									// found AND
									part1 = filter.Substring(0, n);
									part2 = filter.Substring(n + 3);
									op = "AND";
									return 2;
								}
							}
						}
						// The same word test applies to OR, keeping names such as ORDER or COLOR
						// intact.
						if (parens == 0 && n + 1 < filter.Length && filter.Substring(n, 2) == "OR") {
							if (n == 0 || (!Char.IsLetterOrDigit(filter[n-1]) && filter[n-1] != '_')) {
								if (n+2 >= filter.Length || (!Char.IsLetterOrDigit(filter[n+2]) && filter[n+2] != '_')) {
									// found OR
									part1 = filter.Substring(0, n);
									part2 = filter.Substring(n + 2);
									op = "OR";
									return 2;
								}
							}
						}
					}
				}

				if (c != '\0')
					// imbalanced quotes
					return -4;
				if (parens > 0)
					// imbalanced parens
					return -3;
				// now see if the whole thing is in parens
				if (p1 < 0)
					break;
	
				// remove front most parens and exam
				filter = filter.Substring(p1+1, p2-p1-1);
			}

			part1  = filter;
			part2 = "";
			op = "";

			return 1;
		}

	}
}
