/*
 * A weapon-pick screen laid out as columns of Menu objects. OnEnable labels them from the
 * WeaponMaster table, and SelectWeapon focuses the column and row of the current weapon. Left and
 * right move focus between columns and keep the row. OnSelect turns the column and row back into a
 * weapon id and sets it. The default id is column * 1000 + row + 1001, with explicit exceptions
 * that OnSelect and SelectWeapon must keep in step.
 */
using UnityEngine;

public class WeaponSelector : MonoBehaviour
{
	[SerializeField]
	private Menu[] menus;

    private GameStatus status;

    /// <summary>
    /// The column that currently has focus; only this column is interactable.
    /// </summary>
    private int menuIndex;

    private void OnEnable()
    {
        status = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
        var weaponMaster = status.GetComponent<MasterData>().WeaponMaster;
        // The default fill covers columns 0 to 5, rows 0 to 9, with id i * 1000 + j + 1001. For
        // example, menus[2] row 4 is 3005. WeaponMaster needs an entry for each of these ids.
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                menus[i].SetText(j, weaponMaster[i * 1000 + j + 1001].Name);
            }
        }
        // Column 0 is relabelled in a custom order: 1002 moves to row 10, and 11011 takes row 8.
        menus[0].SetText(0, weaponMaster[1001].Name);
        menus[0].SetText(1, weaponMaster[1003].Name);
        menus[0].SetText(2, weaponMaster[1004].Name);
        menus[0].SetText(3, weaponMaster[1005].Name);
        menus[0].SetText(4, weaponMaster[1006].Name);
        menus[0].SetText(5, weaponMaster[1007].Name);
        menus[0].SetText(6, weaponMaster[1008].Name);
        menus[0].SetText(7, weaponMaster[1009].Name);
        menus[0].SetText(8, weaponMaster[11011].Name);
        menus[0].SetText(9, weaponMaster[1010].Name);
        // Column 6 gets only rows 0 and 1, so menus needs at least seven entries.
        menus[6].SetText(0, weaponMaster[7001].Name);
        menus[6].SetText(1, weaponMaster[7002].Name);
        menus[0].SetText(10, weaponMaster[1002].Name);
        // Row 10 of columns 1 to 5 holds 8004, 8006, 8007, 8008 and 8009; 8005 is not listed.
        menus[1].SetText(10, weaponMaster[8004].Name);
        menus[2].SetText(10, weaponMaster[8006].Name);
        menus[3].SetText(10, weaponMaster[8007].Name);
        menus[4].SetText(10, weaponMaster[8008].Name);
        menus[5].SetText(10, weaponMaster[8009].Name);
        // Start also calls SelectWeapon, and this call repeats the focus each time the object is
        // re-enabled.
        SelectWeapon();
    }

    private void Start()
    {
        SelectWeapon();
    }

    private void Update()
    {
        // The row is read from the current column before SelectMenu moves focus, so the same row
        // stays selected. Movement stops at the first and last columns.
        if (SystemManager.Instance.GamePad.GetKeyDown(InputKeys.Left) && menuIndex > 0)
        {
            SelectMenu(menuIndex - 1, menus[menuIndex].Value);
        }
        if (SystemManager.Instance.GamePad.GetKeyDown(InputKeys.Right) && menuIndex < menus.Length - 1)
        {
            SelectMenu(menuIndex + 1, menus[menuIndex].Value);
        }
    }

    private void SelectMenu(int menuIndex, int index)
    {
        this.menuIndex = menuIndex;
        for (int i = 0; i < menus.Length; i++)
        {
            // Only the focused column gets the row value; the other columns keep theirs.
            menus[i].Interactable = i == menuIndex;
            if (i == menuIndex) {
                menus[i].Value = index;
            }
        }
    }

    public void OnSelect()
    {
        // OnSelect and OnCancel both set IsPausing to true and hide the selector.
        status.IsPausing = true;
        gameObject.SetActive(false);

        // Default formula: for example, column 3 row 4 gives 3000 + 4 + 1001 = 4005. The switches
        // below override specific cells.
        int weaponId = menuIndex * 1000 + menus[menuIndex].Value + 1001;

        if (menuIndex == 0)
        {
            // In column 0, each row from 0 to 10 is mapped explicitly, mirroring the labels in
            // OnEnable.
            switch(menus[menuIndex].Value)
            {
                case 0:
                    weaponId = 1001;
                    break;
                case 1:
                    weaponId = 1003;
                    break;
                case 2:
                    weaponId = 1004;
                    break;
                case 3:
                    weaponId = 1005;
                    break;
                case 4:
                    weaponId = 1006;
                    break;
                case 5:
                    weaponId = 1007;
                    break;
                case 6:
                    weaponId = 1008;
                    break;
                case 7:
                    weaponId = 1009;
                    break;
                case 8:
                    weaponId = 11011;
                    break;
                case 9:
                    weaponId = 1010;
                    break;
                case 10:
                    weaponId = 1002;
                    break;
            }
        }
        else if (menuIndex == 1)
        {
            // Without this case, column 1 row 10 would get 2011 from the formula.
            switch (menus[menuIndex].Value)
            {
                case 10:
                    weaponId = 8004;
                    break;
            }
        }
        else if (menuIndex == 2)
        {
            switch (menus[menuIndex].Value)
            {
                case 10:
                    weaponId = 8006;
                    break;
            }
        }
        else if (menuIndex == 3)
        {
            switch (menus[menuIndex].Value)
            {
                case 10:
                    weaponId = 8007;
                    break;
            }
        }
        else if (menuIndex == 4)
        {
            switch (menus[menuIndex].Value)
            {
                case 10:
                    weaponId = 8008;
                    break;
            }
        }
        else if (menuIndex == 5)
        {
            switch (menus[menuIndex].Value)
            {
                case 10:
                    weaponId = 8009;
                    break;
            }
        }
        else if (menuIndex == 6)
        {
            // Column 6 rows 0 and 1 give the same ids as the formula, 7001 and 7002.
            switch (menus[menuIndex].Value)
            {
                case 0:
                    weaponId = 7001;
                    break;
                case 1:
                    weaponId = 7002;
                    break;
            }
        }
        // The chosen id is stored as the current weapon.
        status.SetCurrWeapon(weaponId);
    }

    public void OnCancel()
    {
        status.IsPausing = true;
        gameObject.SetActive(false);
    }

    private void SelectWeapon()
    {
        // 3004 gives index 2 and weapon 3. 11011 would give index 10, so it is matched first.
        // 8004-8009 would give 7; they sit in row 10 of menus 1-5 (8004 in 1, 8006 in 2 ...).
        int index = (status.CurrWeaponID - 1001) / 1000;
        int weapon = (status.CurrWeaponID - 1001) % 1000;
        // For 8004 to 8009, the column is max(1, id - 8004). So 8004 maps to 1 through the Max,
        // 8006 to 2, and 8009 to 5. The row-10 cases below then replace the modulo row.
        if (status.CurrWeaponID >= 8004 && status.CurrWeaponID <= 8009) index = Mathf.Max(1, status.CurrWeaponID - 8004);
        // 11011 maps to column 0, row 8, matching its label.
        if (status.CurrWeaponID == 11011)
        {
            index = 0;
            weapon = 8;
        }
        else if (index == 0)
        {
            switch(status.CurrWeaponID)
            {
                case 1001:
                    weapon = 0;
                    break;
                case 1003:
                    weapon = 1;
                    break;
                case 1004:
                    weapon = 2;
                    break;
                case 1005:
                    weapon = 3;
                    break;
                case 1006:
                    weapon = 4;
                    break;
                case 1007:
                    weapon = 5;
                    break;
                case 1008:
                    weapon = 6;
                    break;
                case 1009:
                    weapon = 7;
                    break;
                case 11011:
                    weapon = 8;
                    break;
                case 1010:
                    weapon = 9;
                    break;
                case 1002:
                    weapon = 10;
                    break;
            }
        }
        else if (index == 1)
        {
            switch (status.CurrWeaponID)
            {
                case 8004:
                    weapon = 10;
                    break;
            }
        }
        else if (index == 2)
        {
            switch (status.CurrWeaponID)
            {
                case 8006:
                    weapon = 10;
                    break;
            }
        }
        else if (index == 3)
        {
            switch (status.CurrWeaponID)
            {
                case 8007:
                    weapon = 10;
                    break;
            }
        }
        else if (index == 4)
        {
            switch (status.CurrWeaponID)
            {
                case 8008:
                    weapon = 10;
                    break;
            }
        }
        else if (index == 5)
        {
            switch (status.CurrWeaponID)
            {
                case 8009:
                    weapon = 10;
                    break;
            }
        }
        else if (index == 6)
        {
            // For 7001 and 7002, the formula already gives column 6 and rows 0 and 1, which the
            // cases here repeat.
            switch (status.CurrWeaponID)
            {
                case 7001:
                    weapon = 0;
                    break;
                case 7002:
                    weapon = 1;
                    break;
            }
        }
        // Focuses the derived column and sets its row.
        SelectMenu(index, weapon);
    }
}
