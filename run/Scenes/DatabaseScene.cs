// Scene "Database": DbSystem and its tables. Every table class of the game is a component on its own
// object under DbSystem's, and DbSystem's inspector array lists them all, so its first Update binds
// each DbRecord<R>.Table.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildDatabase()
		{
			GameObject root = Obj("Database");
			List<DbTableBase> tables = new List<DbTableBase>();
			foreach (Type type in TableTypes())
			{
				tables.Add((DbTableBase)Obj(type.Name, root.transform).AddComponent(type));
			}
			Add<DbSystem>(root, system => system.tables = tables.ToArray());
		}

		/// <summary>The concrete table classes of the game, by name.</summary>
		public static IEnumerable<Type> TableTypes()
		{
			return typeof(DbTableBase).Assembly.GetTypes()
				.Where(t => typeof(DbTableBase).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
				.OrderBy(t => t.Name, StringComparer.Ordinal);
		}
	}
}
