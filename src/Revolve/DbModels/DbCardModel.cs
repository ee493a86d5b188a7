/*
 * Reads card rows as CardModelData objects by passing the given SQL unchanged to the inherited Get
 * helper.
 */
using System.Collections.Generic;
using Revolve.DbModels.Abstract;
using Revolve.ModelData;
using Revolve.Utility;
using UnityEngine;

namespace Revolve.DbModels
{
    public class DbCardModel : DbModelAbstract
    {
        public List<CardModelData> GetCard(string sql)
        {
            return Get<CardModelData>(sql);
        }
    }
}
