/*
 * Declares a GenericCallback setter, licence restore and buy, and store connect and disconnect.
 */
using UnityEngine;

public interface IPurchase
{
    void setStoreCallback(GenericCallback callback);
    bool restoreLicense();
    void buyLicense(int productIndex);
    void connectStore(bool gameStart);
    void disconnectStore();
}
