/*
 * Validates using or buying an item, and reports the answer through a bool callback.
 */
using DictionaryInfo;

public interface IItemActionValidator
{
    void ValidateUse(Item item, ParameterHandler<bool> resultHandler);
    void ValidateBuy(Item item, ParameterHandler<bool> resultHandler);
    void ValidateBuyAndUse(Item item, ParameterHandler<bool> resultHandler);
}
