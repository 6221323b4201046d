/*
 * Base asset for shop offer rules. It holds serialized options and a once-per-selection flag.
 * CreateItem picks one candidate uniformly at random, and subclasses narrow the candidates before
 * calling the base version. ShopItemSelector calls SetOptions just before each CreateItem, which
 * gives a subclass a place to read selector state.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using ElvaRen.Framework;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using ElvaRen.Tentacles2Touch;

[Category("Shop")]
public abstract class OfferRule : ScriptableObject, IOfferRule
{
	[SerializeField]
	protected RuleOption[] options;
	[SerializeField]
	protected bool onlyUseRuleOncePerSelection;	

	public string Name()
	{
		return name;
	}

	public RuleOption[] Options
	{
		get { return options; }
		set { options = value; }
	}

	public bool OnlyUseRuleOncePerSelection
	{
		get
		{
			return onlyUseRuleOncePerSelection;
		}
		set
		{
			onlyUseRuleOncePerSelection = value;
		}
	}

	protected ItemType CloneItem(ItemType item)
	{
		if (item == null)
		{
			return null;
		}


		// Unity's Instantiate appends "(Clone)" to the copy's name, so the original name is put
		// back.
		ItemType ret = (ItemType) Object.Instantiate( item );
	    ret.name = item.name;
		return ret;
	}
	
	public virtual ItemType CreateItem(IEnumerable<ItemType> itemsIn)
	{
		ItemType[] itemGenerators = itemsIn.ToArray();

		int itemsCount = itemGenerators.Length;

		// With no candidates the result is null, and the selector then tries its next rule.
		if (itemsCount == 0)
		{
			return null;
		}

		if (itemsCount == 1)
		{
			return itemGenerators[0];
		}

		// The integer Random.Range excludes the max, so the index runs from 0 to itemsCount - 1.
		return itemGenerators[Random.Range(0, itemsCount)];
	}


    public virtual void SetOptions(ShopItemSelector shopItemSelector)
    {
    }
}
