namespace Egg.Wire.ErrorCode
{
    /// <summary>
    /// The warehouse server's refusals. Numbers are implicit: add new members at the end.
    /// </summary>
    public enum WarehouseOpsErrorCode
    {
        OperationNotAllowed,
        ThingDoesNotExistsInTheWarehouseToSort,
        CantPerformActionDueToCurrentQty
    }
}
