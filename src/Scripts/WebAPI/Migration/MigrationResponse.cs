/*
 * Holds a migration code, its pass, and validTime as a long.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Migration
{
[System.Serializable]
public class MigrationResponse : JsonModel
{
	public string	code;
	public string	pass;
	public long		validTime;
}

}
