/*
 * Stores the player's vehicles in a house garage and brings them back out. Trigger zones drive it.
 * Entering the outer zone opens the door if a slot is free. Entering the inner zone with a vehicle
 * packs it into the nested SaveElement, destroys the object and tells listeners through
 * VehicleActionWithGarage. UnpackCar reverses this by spawning the saved car in the inner zone and
 * seating the player in it. SaveElement holds the slot list, loads it from StaticData in Awake and
 * registers callbacks under the same keys.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GarageController : MonoBehaviour
{
    /// <summary>
    /// Cast to int, a status indexes messages, and LAST equals 3, the length of that array.
    /// </summary>
    private enum StatusPackInGarage { OK, Full, Error, LAST }

    /// <summary>
    /// Slot limit used when the saved count is missing, non-numeric or negative.
    /// </summary>
    public const int DefaultCountSlots = 3;

    public static GarageController I;

    #region Variables:
    /// <summary>
    /// Arguments are the vehicle type, the slot, and true when the vehicle went in or false when it
    /// came out.
    /// </summary>
    public System.Action<int, int, bool> VehicleActionWithGarage;
    public System.Action OutFromGarageOnCar;

    //ID Transport:
    private int nextSlotID;

    //Dialog:
    private string[] messages;

    //SaveElement:
    private SaveElement saveElement;

    //Scene Objects:
    public Transform GaragePosition;
    public Transform PlayerPosition;
    [SerializeField]
    private GarageDoor carDoor;
    public TriggerZone GarageTZ, InnerGarageTZ;
    #endregion

    #region Variables N|Cs:
    private void InitSave()
    {
        // Loading happens here, so saved slots exist before Start announces them. The argument 6
        // only sizes the list and builder. Loaded entries get slots 0 to Count-1, so new slots
        // continue from Count, and slots freed by unpacking are not reused in this session.
        saveElement = new SaveElement(6);
        //Init id Vehicle
        nextSlotID += saveElement.SaveInfo.Count;


    }
    #endregion

    #region Awake, Start, On_/Off_:
    private void Awake()
    {
        I = this;

        InitSave();

        // Indexed by StatusPackInGarage. Only Full has text, in the language picked by
        // StaticData.RUL.
        messages = new string[3]
        {
            null,
            !StaticData.RUL ? "车库已满" : "Гараж полон",
            null
        };
    }

    private System.Collections.IEnumerator Start()
    {
        yield return null; // дом подписывается в своём Start
        // Passes the list index as the slot, which matches SlotID because loading numbers entries
        // by position.
        for (int i = 0; i < saveElement.SaveInfo.Count; i++)
            VehicleActionWithGarage?.Invoke(saveElement.SaveInfo[i].ID, i, true);
    }

    /// <summary>
    /// Every subscription here is undone in OnDisable, so a disabled garage stops reacting to its
    /// zones.
    /// </summary>
    private void OnEnable()
    {
        GarageTZ.Enter += CheckSpaceInGarage;
        GarageTZ.Exit += carDoor.CloseDoor;
        InnerGarageTZ.EnterSender += EnterToGarage;
    }

    private void OnDisable()
    {
        GarageTZ.Enter -= CheckSpaceInGarage;
        GarageTZ.Exit -= carDoor.CloseDoor;
        InnerGarageTZ.EnterSender -= EnterToGarage;
    }
    #endregion

    #region SetVehicle in Garage:
    /// <summary>
    /// Vehicles flagged BlockEnterToGarage are ignored. For others, packing waits for the callback
    /// handed to ControllerGoToBuilding.
    /// </summary>
    private void EnterToGarage(GameObject vehicle)
    {
        if (vehicle.GetComponent<VehicleInfo>().DetailsVehicle.BlockEnterToGarage)
            return;

        ControllerGoToBuilding.I.EnterToInteractive(ObjectType.HOUSE, (int)HouseElementType.Cars, () => OpenGarage(vehicle));
    }

    /// <summary>
    /// The player is moved to PlayerPosition whatever the pack result, including Full and Error.
    /// </summary>
    private void OpenGarage(GameObject vehicle)
    {
        if (PackVehicle(vehicle.GetComponent<VehicleInfo>()) == StatusPackInGarage.Full)
            Messages(StatusPackInGarage.Full);

        //perenos igroka v center garaja
        CurrentPlayer.Info.TF.position = PlayerPosition.position;
    }

    /// <summary>
    /// Reports Full when the saved count equals CountSlots. With 2 saved and 3 slots the car is
    /// stored, and the next call finds 3 == 3 and stops.
    /// </summary>
    private StatusPackInGarage PackVehicle(VehicleInfo vehicle)
    {
        if (vehicle == null)
            return StatusPackInGarage.Error;

        int savedCount = saveElement.SaveInfo.Count;
        if (saveElement.CountSlots == savedCount)
            return StatusPackInGarage.Full;

        // The record and the listeners both get nextSlotID before it advances, so each packed
        // vehicle has a distinct slot. The player is taken out of the vehicle before its object is
        // destroyed.
        saveElement.Add((CategoryVehicle)vehicle.ID.Type, vehicle.ID.Name, vehicle.ID.ID, nextSlotID, vehicle.DetailsVehicle.ModelMaterial.color);
        VehicleActionWithGarage?.Invoke(vehicle.ID.ID, nextSlotID, true);
        nextSlotID++;

        PlayerController.I.CarControl.GetOutOfVehicle();

        Destroy(vehicle.GO, 0);
        return StatusPackInGarage.OK;
    }

    public bool TryPackVehicle(VehicleInfo vehicle) { return PackVehicle(vehicle) == StatusPackInGarage.OK; }
    /// <summary>
    /// A destroyed GameObject returns false without reaching GetComponent.
    /// </summary>
    public bool TryPackVehicle(GameObject vehicle) { return vehicle.IsDestroyed() ? false : TryPackVehicle(vehicle.GetComponent<VehicleInfo>()); }

    /// <summary>
    /// Runs on entry to the outer zone. A full garage shows the message and leaves the door shut.
    /// </summary>
    private void CheckSpaceInGarage()
    {
        if (saveElement.CountSlots == saveElement.SaveInfo.Count)
            Messages(StatusPackInGarage.Full);
        else
            carDoor.OpenDoor();
    }

    /// <summary>
    /// Statuses at or past the array length are ignored, and so is any call while
    /// ControllerHintMessage.I is missing.
    /// </summary>
    private void Messages(StatusPackInGarage status)
    {
        if ((int)status >= messages.Length || ControllerHintMessage.I == null)
            return;
        DialogViewer.I.ManualShow(messages[(int)status], false, 5);
    }
    #endregion

    #region UnPack Vehicle:
    /// <summary>
    /// Unknown slots are ignored. The inner-zone entry handler is swapped for an exit handler
    /// before spawning, so the car that appears inside InnerGarageTZ is not packed straight back.
    /// ResetTriggerZoneAfnterUnpack restores packing once something leaves that zone.
    /// </summary>
    public void UnpackCar(int slot)
    {
        SaveVehicleInfo info = saveElement.GetAndRemoveBySlot(slot);
        if (info == null)
            return;

        VehicleActionWithGarage?.Invoke(info.ID, slot, false);
        InnerGarageTZ.EnterSender -= EnterToGarage;
        InnerGarageTZ.Exit += ResetTriggerZoneAfnterUnpack;

        // info.ID holds the vehicle type, and the car appears at the inner zone's position and
        // rotation with its saved colour.
        SeatInVehicle(CreateVehicle((CategoryVehicle)info.Type, info.ID, info.GetColor()));
        OutFromGarageOnCar?.Invoke();
        if (GarageTZ) GarageTZ.UseExit();
    }

    private void GetOutOfVehicle(VehicleInfo info)
    {
        switch ((CategoryVehicle)info.ID.Type)
        {
            case CategoryVehicle.CAR: PlayerController.I.CarControl.GetOutOfVehicle(); break;
            default: break;
        }
    }

    /// <summary>
    /// Only cars are seated; other categories do nothing.
    /// </summary>
    private void SeatInVehicle(VehicleInfo vehicle)
    {
        switch ((CategoryVehicle)vehicle.ID.Type)
        {
            case CategoryVehicle.CAR: PlayerController.I.CarControl.ForceSeatInVehicle(vehicle.GO.GetComponent<AboutCar>()); break;
            default: break;
        }
    }

    /// <summary>
    /// Returns null for any category other than CAR.
    /// </summary>
    private VehicleInfo CreateVehicle(CategoryVehicle category, int type, Color color)
    {
        switch (category)
        {
            case CategoryVehicle.CAR: return StaticDataObjects.Cars.CreateGameCarByIDAtPosition(type, InnerGarageTZ.TF.position, InnerGarageTZ.TF.rotation, color);
            default: return null;
        }
    }
    #endregion

    #region Create GameObject:
    /// <summary>
    /// Builds a display copy for a slot without removing the record. It uses prefab variant 0 of
    /// the saved type and applies the saved colour through RandomVehicleColor when the prefab has
    /// one. Returns null for an unknown slot or a category that is not a car.
    /// </summary>
    public GameObject CreateModelVehicleFromGarage(int slot)
    {
        SaveVehicleInfo info = saveElement.GetBySlotID(slot);
        if (info == null)
            return null;


        switch (info.Category)
        {
            case CategoryVehicle.CAR:
                GameObject go = Instantiate(StaticDataObjects.Cars.GetPrefab(info.ID, 0));

                RandomVehicleColor randCol = go.GetComponentInChildren<RandomVehicleColor>();
                if (randCol != null)
                    randCol.Set(true, info.GetColor());

                return go;
            default: return null;
        }
    }
    #endregion

    #region Other:
    /// <summary>
    /// Unsubscribes itself so it runs once per unpack, then lets inner-zone entry pack vehicles
    /// again.
    /// </summary>
    private void ResetTriggerZoneAfnterUnpack()
    {
        InnerGarageTZ.Exit -= ResetTriggerZoneAfnterUnpack;
        InnerGarageTZ.EnterSender += EnterToGarage;
    }
    #endregion


    //Classes
    private class SaveVehicleInfo : IdentifierClass
    {
        /// <summary>
        /// Always four bytes in r, g, b, a order, since AppendOneElement and GetColor read up to
        /// index 3.
        /// </summary>
        public byte[] Color;
        public CategoryVehicle Category;
        /// <summary>
        /// Not written by Save. On load it is reassigned from the entry's position in the list.
        /// </summary>
        public int SlotID;

        /// <summary>
        /// ID stores the vehicle type. A missing or short colour array becomes opaque white (255
        /// four times). A longer array contributes its first four bytes, which are copied, so the
        /// caller's array is not kept.
        /// </summary>
        public SaveVehicleInfo(CategoryVehicle category, string name, int type, int slotID, byte[] color = null)
        {
            ID = type;
            Name = name;
            Category = category;
            SlotID = slotID;
            if (color == null || color.Length < 4)
                Color = new byte[4] { 255, 255, 255, 255 };
            else Color = new byte[4] { color[0], color[1], color[2], color[3] };
        }

        public SaveVehicleInfo(CategoryVehicle category, string name, int type, int slotID, Color32 color)
        {
            ID = type;
            Name = name;
            Category = category;
            SlotID = slotID;

            Color = new byte[4] { color.r, color.g, color.b, color.a };
        }

        public void SetColor(Color32 color)
        {
            Color[0] = color.r;
            Color[1] = color.g;
            Color[2] = color.b;
            Color[3] = color.a;
        }

        public Color32 GetColor() { return new Color32(Color[0], Color[1], Color[2], Color[3]); }
    }

    private class SaveElement
    {
        /// <summary>
        /// StaticData keys for the vehicle list and for the slot limit.
        /// </summary>
        private const string NameElem = "HouseVehicles", NameCount = "CountHouseVehicles";
        /// <summary>
        /// Saved text separates entries with ';', fields with '|' and colour bytes with '_', for
        /// example CAR|name|2|255_0_0_255.
        /// </summary>
        private const char fieldSeparator = '|', colorSeparator = '_', entrySeparator = ';';
        private const int capacity = 39;

        public List<SaveVehicleInfo> SaveInfo;
        private StringBuilder sb;

        private int countSlots;

        /// <summary>
        /// The parameter sizes only the list and the builder, not the slot limit. With 6 the
        /// product 36 is positive, so the builder starts at 6; with 0 the product is 0 and the
        /// builder gets 1.
        /// </summary>
        public SaveElement(int capacity)
        {
            SaveInfo = new List<SaveVehicleInfo>(capacity);
            sb = new StringBuilder(capacity * capacity <= 0 ? 1 : capacity);

            Init();
        }

        public int CountSlots { get => countSlots; set => countSlots = value; }

        public void Add(CategoryVehicle category, string name, int type, int slotID, Color32 color) { SaveInfo.Add(new SaveVehicleInfo(category, name, type, slotID, color)); }

        /// <summary>
        /// Like the slot lookups below, this searches from the end, so with duplicates the most
        /// recently added entry wins. It returns null when nothing matches.
        /// </summary>
        public SaveVehicleInfo Get(int type)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
                if (SaveInfo[i].ID == type)
                    return SaveInfo[i];
            return null;
        }

        public SaveVehicleInfo GetBySlotID(int slotID)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
                if (SaveInfo[i].SlotID == slotID)
                    return SaveInfo[i];
            return null;
        }

        public void RemoveSlot(int slotID)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
                if (SaveInfo[i].SlotID == slotID)
                {
                    SaveInfo.RemoveAt(i);
                    return;
                }
        }

        public SaveVehicleInfo GetAndRemoveBySlot(int slotID)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
                if (SaveInfo[i].SlotID == slotID)
                {
                    SaveVehicleInfo saveInfo = SaveInfo[i];
                    SaveInfo.RemoveAt(i);

                    return saveInfo;
                }
            return null;
        }

        /// <summary>
        /// Falls back to default(Color), which converts to transparent black (0, 0, 0, 0).
        /// </summary>
        public Color32 GetColorBySlotID(int slot)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
                if (SaveInfo[i].SlotID == slot)
                    return SaveInfo[i].GetColor();
            return default(Color);
        }

        /// <summary>
        /// The count is loaded first because Load keeps at most countSlots entries. The old records
        /// are then removed, and Save and SaveCount are registered under the same keys.
        /// </summary>
        private void Init()
        {
            LoadCount(StaticData.GetElement(NameCount, DefaultCountSlots.ToString()));
            Load(StaticData.GetElement(NameElem, string.Empty));
            StaticData.RemoveRecord(NameElem);
            StaticData.RemoveRecord(NameCount);
            StaticData.AddSaveRecord(NameElem, null, Save, false);
            StaticData.AddSaveRecord(NameCount, null, SaveCount, false);
        }

        /// <summary>
        /// Non-numeric or negative text falls back to DefaultCountSlots. Zero is kept, and it makes
        /// the garage always full.
        /// </summary>
        private void LoadCount(string output)
        {
            if (!int.TryParse(output, out countSlots))
                countSlots = DefaultCountSlots;

            if (countSlots < 0)
                countSlots = DefaultCountSlots;
        }

        /// <summary>
        /// Writes no trailing separator, and an empty list yields an empty string. The shared
        /// builder is emptied afterwards so the next call starts clean.
        /// </summary>
        private string Save()
        {
            if (SaveInfo == null)
                return string.Empty;

            int count = SaveInfo.Count;

            for (int i = 0; i < count - 1; i++)
            {
                AppendOneElement(SaveInfo[i]);
                sb.Append(entrySeparator);
            }

            if (count > 0)
                AppendOneElement(SaveInfo[count - 1]);

            string output = sb.ToString(0, sb.Length);
            sb.Remove(0, sb.Length);
            return output;
        }

        /// <summary>
        /// Category is written by its enum name, which SetOneElement parses back
        /// case-insensitively.
        /// </summary>
        private void AppendOneElement(SaveVehicleInfo info)
        {
            sb.Append(info.Category).Append(fieldSeparator).Append(info.Name).Append(fieldSeparator).Append(info.ID).Append(fieldSeparator);
            for (int i = 0; i < info.Color.Length - 1; i++)
                sb.Append(info.Color[i]).Append(colorSeparator);
            sb.Append(info.Color[3]);
        }

        /// <summary>
        /// An entry is dropped silently if it has fewer than four fields, a non-numeric type or
        /// fewer than four parseable colour bytes. Colour parts past the fourth are ignored. Each
        /// kept entry's slot is the current list count, so kept entries are numbered 0, 1, 2 in
        /// order.
        /// </summary>
        private void SetOneElement(string str)
        {
            string[] parts = str.Split(fieldSeparator);

            if (parts.Length < 4)
                return;

            CategoryVehicle category = (CategoryVehicle)System.Enum.Parse(typeof(CategoryVehicle), parts[0], true);
            string name = parts[1];

            if (!int.TryParse(parts[2], out int type))
                return;

            parts = parts[3].Split(colorSeparator);
            if (parts.Length < 4)
                return;

            byte[] color = new byte[4];
            for (int i = 0; i < color.Length; i++)
                if (!byte.TryParse(parts[i], out color[i]))
                    return;

            SaveInfo.Add(new SaveVehicleInfo(category, name, type, SaveInfo.Count, color));
        }

        /// <summary>
        /// Only the first countSlots entries are tried, and dropped entries still use up that
        /// budget. With countSlots 3 and five saved entries, entries 4 and 5 are never read.
        /// </summary>
        private void Load(string output)
        {
            if (string.IsNullOrEmpty(output))
                return;

            string[] parts = output.Split(entrySeparator);

            if (parts.Length == 0)
                return;

            for (int i = 0, amount = Mathf.Min(parts.Length, countSlots); i < amount; i++)
                SetOneElement(parts[i]);
        }

        private string SaveCount() { return countSlots.ToString(); }
    }
}
