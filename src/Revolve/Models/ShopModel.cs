/*
 * Reads every shop row as a product model; the list is null if the table read fails.
 */
using System.Collections.Generic;
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// ショップの商品
	/// </summary>
	public class ShopModel : ModelAbstract<ShopModelData>
	{
		/// <summary>
		/// 全商品
		/// </summary>
		public static List<ShopModel> GetAll()
		{
			return ModelsUtility.Select<ShopModel, ShopModelData>("shop");
		}
	}
}
